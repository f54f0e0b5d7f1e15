/*
 * Checks the DI registration methods without opening a database connection. The full registration
 * must resolve each library class, and the connection string must fall back from
 * DictionaryDbSettings to DbSettings. The FaQs, timezone and SysParam registrations must each work
 * on an empty collection.
 */
using GALREVAN.Dictionary.Business.SqlServer;
using GALREVAN.Dictionary.Business.Timezones;
using GALREVAN.Dictionary.DbSqlServer;
using GALREVAN.Dictionary.FaQs.Business;
using GALREVAN.Dictionary.SystemParameters.Business;
using GALREVAN.Framework.Cache;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.Dictionary.Tests;

public class RegistrationTests
{
    [Fact]
    public void EveryRegisteredRepositoryResolvesToItsClassWithTheCacheAndTheDbContext()
    {
        var services = new ServiceCollection();
        services.RegisterDictionarySqlServerDbServiceComponents(SqliteDictionary.DictionaryDb);
        // Only descriptors with a class type from the library's namespaces are counted; factory
        // and instance registrations have no ImplementationType and drop out.
        var registered = services
            .Where(x => x.ImplementationType?.Namespace?.StartsWith("GALREVAN.Dictionary") == true)
            .ToList();
        using var scope = services.BuildServiceProvider().CreateScope();

        // The expected count is 19, so adding or removing a class registration changes this
        // number.
        Assert.Equal(19, registered.Count);
        foreach (var descriptor in registered)
        {
            // IsType checks the exact class, so a subclass or a different implementation fails.
            Assert.IsType(descriptor.ImplementationType!, scope.ServiceProvider.GetRequiredService(descriptor.ServiceType));
        }
        Assert.NotNull(scope.ServiceProvider.GetRequiredService<ICacheService>());
        Assert.NotNull(scope.ServiceProvider.GetRequiredService<DictionarySqlDbContext>());
    }

    [Theory]
    [InlineData("Server=dictionary", "Data Source=dictionary;")]
    [InlineData(" ", "Data Source=shared;")]
    [InlineData(null, "Data Source=shared;")]
    public void TheDictionarySectionIsUsedAndDbSettingsWhenItIsMissingOrBlank(string? dictionary, string expected)
    {
        // DbSettings is always present, and the dictionary key is added only when the case gives a
        // value. So null tests a missing key and " " tests a blank one.
        var settings = new List<(string, string?)> { ("DbSettings:ConnectionString", "Server=shared") };
        if (dictionary != null)
        {
            settings.Add(("DictionaryDbSettings:ConnectionString", dictionary));
        }
        var services = new ServiceCollection().RegisterDictionaryDbComponents(SqliteDictionary.Configuration(settings.ToArray()));
        using var scope = services.BuildServiceProvider().CreateScope();

        var context = scope.ServiceProvider.GetRequiredService<DictionarySqlDbContext>();

        // StartsWith is used because the expected text ends at the first semicolon; the Server=
        // input is expected back with the Data Source keyword.
        Assert.StartsWith(expected, context.Database.GetConnectionString());
    }

    [Fact]
    public void FaQsTimezoneAndSysParamRegistrationsEachStandAlone()
    {
        // The FaQs registration alone must also supply the DbContext.
        AssertResolves(x => x.RegisterFaQsSqlDbServiceComponents(SqliteDictionary.DictionaryDb),
            typeof(IFaQsRepository), typeof(DictionarySqlDbContext));
        AssertResolves(x => x.RegisterTimezoneServiceComponents(SqliteDictionary.DictionaryDb),
            typeof(ITimezoneRepository), typeof(ICacheService), typeof(DictionarySqlDbContext));
        AssertResolves(x => x.RegisterSysParamServiceComponents(SqliteDictionary.DictionaryDb),
            typeof(ISysParamRepository), typeof(ISysParamCategoryRepository), typeof(ISysParamService));
    }

    /// <summary>
    /// Each registration gets a fresh collection, so one method's services cannot satisfy another's
    /// dependencies.
    /// </summary>
    private static void AssertResolves(Action<IServiceCollection> register, params Type[] parts)
    {
        var services = new ServiceCollection();
        register(services);
        using var scope = services.BuildServiceProvider().CreateScope();
        foreach (var part in parts)
        {
            Assert.NotNull(scope.ServiceProvider.GetRequiredService(part));
        }
    }
}
