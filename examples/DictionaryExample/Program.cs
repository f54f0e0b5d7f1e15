/*
 * Demo that runs the library's SQL Server registration against an in-memory SQLite database. It
 * creates the schema, saves two provinces, one ProvinceV2 and two wards, then lists and looks them
 * up and prints what it finds. Every repository call goes through the local Call, which resolves
 * the service in a new scope. Each call therefore gets its own DbContext, while the database
 * connection and singleton services are shared by all calls.
 */
using GALREVAN.Dictionary.Business.Province;
using GALREVAN.Dictionary.Business.ProvinceV2;
using GALREVAN.Dictionary.Business.SqlServer;
using GALREVAN.Dictionary.DbSqlServer;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models;
using GALREVAN.Dictionary.Models.CountryModels;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

// The registration reads its connection string from DictionaryDbSettings. Once SQLite replaces the
// context options, this string is never used to connect.
var configuration = new ConfigurationBuilder()
    .AddInMemoryCollection(new Dictionary<string, string?>
    {
        ["DictionaryDbSettings:ConnectionString"] = "Server=(local);Database=Dictionary;Trusted_Connection=True"
    })
    .Build();
var services = new ServiceCollection().RegisterDictionarySqlServerDbServiceComponents(configuration);

// No SQL Server runs here, so SQLite in memory takes its place.
using var connection = new SqliteConnection("DataSource=:memory:");
// The connection is opened here and stays open until the program ends, because an in-memory SQLite
// database is dropped when its connection closes.
connection.Open();
// The SQL Server options that the registration added are removed before SQLite's are added, so
// SQLite is the only provider configuration left.
services.RemoveAll<IDbContextOptionsConfiguration<DictionarySqlDbContext>>();
services.ConfigureDbContext<DictionarySqlDbContext>(x => x.UseSqlite(connection));
using var provider = services.BuildServiceProvider();

// One scope a call, as one request of a web host has.
async Task<T> Call<TService, T>(Func<TService, Task<T>> call) where TService : notnull
{
    using var scope = provider.CreateScope();
    return await call(scope.ServiceProvider.GetRequiredService<TService>());
}

// The schema has to exist before any repository call runs.
await Call((DictionarySqlDbContext x) => x.Database.EnsureCreatedAsync());

await Call((IProvinceRepository x) => x.SaveAsync(new Province { Name = "Hà Nội", NormalizedName = "Ha Noi", Code = "HN", CountryCode = "VN", MaTinhThanhPho = "01", Order = 1 }));
await Call((IProvinceRepository x) => x.SaveAsync(new Province { Name = "Hồ Chí Minh", NormalizedName = "Ho Chi Minh", Code = "HCM", CountryCode = "VN", MaTinhThanhPho = "79", Order = 2 }));
await Call((IProvinceV2Repository x) => x.SaveAsync(new ProvinceV2 { Name = "Ha Noi", ShortName = "HN", CountryCode = "VN", ProvinceCode = "01" }));
await Call((IWardV2Repository x) => x.SaveAsync(new WardV2 { Name = "Phuc Xa", WardCode = "00001", ProvinceCode = "01" }));
await Call((IWardV2Repository x) => x.SaveAsync(new WardV2 { Name = "Truc Bach", WardCode = "00004", ProvinceCode = "01" }));

// Page 1 of 10 rows holds both saved provinces, and TotalCount counts every row.
var provinces = await Call((IProvinceRepository x) => x.GetAllAsync(new ProvinceQueryModel { CurrentPage = 1, PageSize = 10 }));
Console.WriteLine($"Provinces: {provinces.TotalCount}");
provinces.Content.ForEach(x => Console.WriteLine($"  {x.MaTinhThanhPho} {x.Name} ({x.Code})"));
// Only wards with ProvinceCode 01 are kept, and both saved wards carry it.
var wards = await Call((IWardV2Repository x) => x.GetAllAsync(new WardV2QueryModel { ProvinceCode = "01", CurrentPage = 1, PageSize = 10 }));
Console.WriteLine($"Wards of province 01: {wards.TotalCount}");
wards.Content.ForEach(x => Console.WriteLine($"  {x.WardCode} {x.Name}"));

// This looks up by MaTinhThanhPho "79", so it finds Hồ Chí Minh rather than a row Id.
var province = await Call((IProvinceRepository x) => x.FindAsync("79"));
var provinceV2 = await Call((IProvinceV2Repository x) => x.FindByCode("01"));
var ward = await Call((IWardV2Repository x) => x.FindByCodeAsync("00004"));
// Only the ward lookup is declared to return a nullable result, hence the ?. on its name.
Console.WriteLine($"Province 79: {province.Name}; province v2 01: {provinceV2.Name}; ward 00004: {ward?.Name}");
