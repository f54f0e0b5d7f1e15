/*
 * Checks the ProvinceV2 repository on a freshly seeded SQLite database for each test. EF sets the
 * Guid keys on the seeded instances when they are added, and the tests use those keys for lookups.
 */
using GALREVAN.Dictionary.Business.ProvinceV2;
using GALREVAN.Dictionary.DbSqlServer;
using GALREVAN.Dictionary.Models.CountryModels;
using Microsoft.EntityFrameworkCore;
using ProvinceV2 = GALREVAN.Dictionary.Entities.ProvinceV2;

namespace GALREVAN.Dictionary.Tests;

public sealed class ProvinceV2RepositoryTests : IDisposable
{
    private readonly SqliteDictionary _db = new();

    /// <summary>
    /// Each row has its own Name, ShortName and RegionCode, so every filter and sort below has
    /// exactly one expected answer.
    /// </summary>
    private readonly ProvinceV2 _haNoi = new() { Name = "Ha Noi", ShortName = "HN", RegionCode = "North", CountryCode = "VN", ProvinceCode = "01" };
    private readonly ProvinceV2 _hoChiMinh = new() { Name = "Ho Chi Minh", ShortName = "HCM", RegionCode = "South", CountryCode = "VN", ProvinceCode = "79" };
    private readonly ProvinceV2 _daNang = new() { Name = "Da Nang", ShortName = "DN", RegionCode = "Central", CountryCode = "VN", ProvinceCode = "48" };
    private readonly ProvinceV2 _vientiane = new() { Name = "Vientiane", ShortName = "VTE", RegionCode = "Mekong", CountryCode = "LA", ProvinceCode = "LA01" };

    public ProvinceV2RepositoryTests() => _db.Seed(_haNoi, _hoChiMinh, _daNang, _vientiane).Wait();

    public void Dispose() => _db.Dispose();

    private Task<T> Call<T>(Func<IProvinceV2Repository, Task<T>> call) => _db.Call(call);

    private async Task<string?[]> Names(Provincev2QueryModel query) =>
        (await Call(x => x.ListAllAsync(query))).Select(x => x.Name).ToArray();

    [Fact]
    public async Task GetAllAsyncPagesInTheDefaultOrderOrTheSortAsked()
    {
        // The default listing here is by Name: Da Nang, Ha Noi and Ho Chi Minh fill page 1 of 3,
        // and Vientiane comes fourth.
        var page = await Call(x => x.GetAllAsync(new Provincev2QueryModel { CurrentPage = 1, PageSize = 3 }));
        // The assertion expects page 2 of size 3 to hold only Vientiane, the fourth name in
        // ascending order.
        var minusName = await Call(x => x.GetAllAsync(new Provincev2QueryModel { Sort = "-Name", CurrentPage = 2, PageSize = 3 }));
        // The expected order is CountryCode ascending, then Name descending: LA's Vientiane, then
        // Ho Chi Minh, Ha Noi and Da Nang. FormatSortInput turns this Sort into "CountryCode
        // asc,Name desc".
        var custom = await Call(x => x.GetAllAsync(new Provincev2QueryModel { Sort = "CountryCode,-Name", CurrentPage = 1, PageSize = 4 }));

        Assert.Equal(["Da Nang", "Ha Noi", "Ho Chi Minh"], page.Content.Select(x => x.Name));
        Assert.Equal(4, page.TotalCount);
        Assert.Equal(["Vientiane"], minusName.Content.Select(x => x.Name));
        Assert.Equal(["Vientiane", "Ho Chi Minh", "Ha Noi", "Da Nang"], custom.Content.Select(x => x.Name));
    }

    [Fact]
    public async Task ListAllAsyncAppliesEachFilterAndTheSortAsked()
    {
        // The stored name is Da Nang, so the diacritics in Đà Nẵng must not prevent the match.
        Assert.Equal(["Da Nang"], await Names(new Provincev2QueryModel { Name = "Đà Nẵng" }));
        Assert.Equal(["Vientiane"], await Names(new Provincev2QueryModel { CountryCode = "LA" }));
        // Ignoring case, "ho" occurs only in Ho Chi Minh among the seeded values.
        Assert.Equal(["Ho Chi Minh"], await Names(new Provincev2QueryModel { FullTextSearch = "HO" }));
        // Matching any one term is enough: "noi" from Ha Noi, and "vte" from Vientiane's ShortName
        // VTE.
        Assert.Equal(["Ha Noi", "Vientiane"], await Names(new Provincev2QueryModel { ListTextSearch = ["noi", "vte"] }));
        Assert.Equal(["Ho Chi Minh"], await Names(new Provincev2QueryModel { ProvinceCode = "79" }));
        Assert.Equal(["Da Nang"], await Names(new Provincev2QueryModel { ShortName = "DN" }));
        Assert.Equal(["Vientiane"], await Names(new Provincev2QueryModel { RegionCode = "Mekong" }));
        Assert.Equal(["Ha Noi"], await Names(new Provincev2QueryModel { Id = _haNoi.Id }));
        // Sorting by RegionCode descending gives South, North, Mekong, Central.
        Assert.Equal(["Ho Chi Minh", "Ha Noi", "Vientiane", "Da Nang"], await Names(new Provincev2QueryModel { Sort = "-RegionCode" }));
    }

    [Fact]
    public async Task FindAsyncReadsByIdThroughTheCacheAndFindByCodeByProvinceCode()
    {
        Assert.Equal("Ha Noi", (await Call(x => x.FindAsync(_haNoi.Id))).Name);
        // This write bypasses the repository, and each Call uses a fresh DbContext, so only a
        // cached copy can still return Ha Noi.
        await _db.Call((DictionarySqlDbContext x) =>
            x.ProvinceV2s.Where(p => p.Id == _haNoi.Id).ExecuteUpdateAsync(s => s.SetProperty(p => p.Name, "Thang Long")));

        Assert.Equal("Ha Noi", (await Call(x => x.FindAsync(_haNoi.Id))).Name);
        Assert.Equal("Ho Chi Minh", (await Call(x => x.FindByCode("79"))).Name);
    }

    [Fact]
    public async Task SaveAsyncInsertsAndUpdatesAndDeleteAsyncRemoves()
    {
        // The row is inserted, then read once, so a stale cached copy could hide the update that
        // follows.
        var inserted = await Call(x => x.SaveAsync(new ProvinceV2 { Name = "Hue", ShortName = "HUE", ProvinceCode = "46" }));
        Assert.Equal("Hue", (await Call(x => x.FindAsync(inserted.Id))).Name);

        // Saving with the same Id and a new ProvinceCode updates the row, so FindByCode("46A")
        // must find that Id.
        await Call(x => x.SaveAsync(new ProvinceV2 { Id = inserted.Id, Name = "Thua Thien Hue", ShortName = "TTH", ProvinceCode = "46A" }));

        var updated = await Call(x => x.FindAsync(inserted.Id));
        Assert.Equal(("Thua Thien Hue", "TTH", "46A"), (updated.Name, updated.ShortName, updated.ProvinceCode));
        Assert.Equal(inserted.Id, (await Call(x => x.FindByCode("46A"))).Id);

        await Call(x => x.DeleteAsync(inserted.Id));

        Assert.Null(await Call(x => x.FindAsync(inserted.Id)));
        // After the delete, only the 4 seeded rows remain.
        Assert.Equal(4, (await Call(x => x.ListAllAsync(new Provincev2QueryModel()))).Count);
        // A second delete of the same Id is expected to return null.
        Assert.Null(await Call(x => x.DeleteAsync(inserted.Id)));
    }
}
