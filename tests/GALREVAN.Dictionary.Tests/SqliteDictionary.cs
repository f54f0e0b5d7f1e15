/*
 * Gives each instance its own SQLite in-memory database behind the library's SQL Server
 * registration, with the schema created in the constructor. Tests reach services through Call, add
 * rows through Seed, and dispose the instance when done.
 */
using GALREVAN.Dictionary.Business.SqlServer;
using GALREVAN.Dictionary.DbSqlServer;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace GALREVAN.Dictionary.Tests;

/// <summary>
/// The library's registration with SQLite in SQL Server's place, over one open in-memory connection.
/// </summary>
public sealed class SqliteDictionary : IDisposable
{
    /// <summary>
    /// ToDictionary throws on duplicate keys, so each key may appear only once.
    /// </summary>
    public static IConfiguration Configuration(params (string Key, string? Value)[] settings) =>
        new ConfigurationBuilder()
            .AddInMemoryCollection(settings.ToDictionary(x => x.Key, x => x.Value))
            .Build();

    public static readonly IConfiguration DictionaryDb =
        Configuration(("DictionaryDbSettings:ConnectionString", "Server=dictionary"));

    /// <summary>
    /// An in-memory SQLite database lives only while a connection to it is open, so this one stays
    /// open until Dispose.
    /// </summary>
    private readonly SqliteConnection _connection = new("DataSource=:memory:");

    private readonly ServiceProvider _provider;

    public SqliteDictionary()
    {
        _connection.Open();
        var services = new ServiceCollection().RegisterDictionarySqlServerDbServiceComponents(DictionaryDb);
        // The SQL Server options are dropped before SQLite's are added; in the reverse order,
        // SQLite's would be removed too.
        services.RemoveAll<IDbContextOptionsConfiguration<DictionarySqlDbContext>>();
        services.ConfigureDbContext<DictionarySqlDbContext>(x => x.UseSqlite(_connection));
        _provider = services.BuildServiceProvider();
        // Wait is used because a constructor cannot await, and the schema must exist before any
        // test calls in.
        Call((DictionarySqlDbContext x) => x.Database.EnsureCreatedAsync()).Wait();
    }

    /// <summary>
    /// One DI scope a call, as one request of a web host has.
    /// </summary>
    public async Task<TResult> Call<TService, TResult>(Func<TService, Task<TResult>> call) where TService : notnull
    {
        using var scope = _provider.CreateScope();
        return await call(scope.ServiceProvider.GetRequiredService<TService>());
    }

    /// <summary>
    /// One context and one SaveChanges handle all rows, and EF writes generated keys back into the
    /// objects passed.
    /// </summary>
    public Task<int> Seed(params object[] rows) =>
        Call((DictionarySqlDbContext x) => { x.AddRange(rows); return x.SaveChangesAsync(); });

    /// <summary>
    /// The provider is disposed first, so contexts built on the connection go before it closes;
    /// closing the connection discards the database.
    /// </summary>
    public void Dispose()
    {
        _provider.Dispose();
        _connection.Dispose();
    }
}
