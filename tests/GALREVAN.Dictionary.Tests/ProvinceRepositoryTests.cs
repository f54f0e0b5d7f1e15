/*
 * Checks the Province repository against a SQLite database seeded with four rows, resolving the
 * repository in a new DI scope for each call. xUnit builds a new instance for each test, so every
 * test starts from the same four rows with its own provider. Singletons such as the cache are
 * therefore never shared between tests.
 */
using GALREVAN.Dictionary.Business.Province;
using GALREVAN.Dictionary.DbSqlServer;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Dictionary.Tests;

public sealed class ProvinceRepositoryTests : IDisposable
{
    private readonly SqliteDictionary _db = new();

    /// <summary>
    /// Two rows share Order 1, and only Vientiane has CountryCode LA; the paging and filter checks
    /// rely on both facts.
    /// </summary>
    private readonly Province _haNoi = new() { Name = "Hà Nội", NormalizedName = "Ha Noi", Code = "HN", CountryCode = "VN", MaTinhThanhPho = "01", Cap = "Thành phố", Order = 2 };
    private readonly Province _haiPhong = new() { Name = "Hải Phòng", NormalizedName = "Hai Phong", Code = "HP", CountryCode = "VN", MaTinhThanhPho = "31", Cap = "Thành phố", Order = 1 };
    private readonly Province _bacNinh = new() { Name = "Bắc Ninh", NormalizedName = "Bac Ninh", Code = "BN", CountryCode = "VN", MaTinhThanhPho = "27", Cap = "Tỉnh", Order = 1 };
    private readonly Province _vientiane = new() { Name = "Vientiane", NormalizedName = "Vientiane", Code = "VT", CountryCode = "LA", MaTinhThanhPho = "LA01", Cap = "Province", Order = 3 };

    /// <summary>
    /// Wait is used because a constructor cannot await. After saving, EF writes each generated Id
    /// back into these fields, and the tests later pass those Ids to FindAsync.
    /// </summary>
    public ProvinceRepositoryTests() => _db.Seed(_haNoi, _haiPhong, _bacNinh, _vientiane).Wait();

    public void Dispose() => _db.Dispose();

    private Task<T> Call<T>(Func<IProvinceRepository, Task<T>> call) => _db.Call(call);

    private async Task<string?[]> Names(ProvinceQueryModel query) =>
        (await Call(x => x.ListAllAsync(query))).Select(x => x.Name).ToArray();

    [Fact]
    public async Task GetAllAsyncPagesInTheDefaultOrderOrTheSortAsked()
    {
        // With two rows a page, page 2 is expected to hold Hà Nội (Order 2) and Vientiane (Order
        // 3), after the two Order 1 rows on page 1.
        var page = await Call(x => x.GetAllAsync(new ProvinceQueryModel { CurrentPage = 2, PageSize = 2 }));
        // LastModifiedOnDate is not a Province property. The expected order is Bắc Ninh and Hải
        // Phòng (Order 1), then Hà Nội (2), then Vientiane (3).
        var lastModified = await Call(x => x.GetAllAsync(new ProvinceQueryModel { Sort = "-LastModifiedOnDate", CurrentPage = 1, PageSize = 4 }));
        // The rows are filtered, then sorted, then paged. The VN codes HN, HP and BN sorted
        // descending give HP, HN, BN, so page 1 of size 2 holds HP and HN. TotalCount is 3 because
        // it counts the filtered rows, not the 4 seeded ones.
        var byCode = await Call(x => x.GetAllAsync(new ProvinceQueryModel { Sort = "-Code", CountryCode = "VN", CurrentPage = 1, PageSize = 2 }));

        Assert.Equal(["Hà Nội", "Vientiane"], page.Content.Select(x => x.Name));
        Assert.Equal(4, page.TotalCount);
        Assert.Equal(["Bắc Ninh", "Hải Phòng", "Hà Nội", "Vientiane"], lastModified.Content.Select(x => x.Name));
        Assert.Equal(["HP", "HN"], byCode.Content.Select(x => x.Code));
        Assert.Equal(3, byCode.TotalCount);
    }

    [Fact]
    public async Task ListAllAsyncAppliesEachFilterAndTheSortAsked()
    {
        Assert.Equal(["Hà Nội"], await Names(new ProvinceQueryModel { Name = "Hà Nội" }));
        Assert.Equal(["Vientiane"], await Names(new ProvinceQueryModel { CountryCode = "LA" }));
        // Part of the code is enough to match: of 01, 31, 27 and LA01, only 31 contains a 3.
        Assert.Equal(["Hải Phòng"], await Names(new ProvinceQueryModel { MaTinhThanhPho = "3" }));
        // Cap is expected to match ignoring case, so TỈNH finds Tỉnh and not Thành phố.
        Assert.Equal(["Bắc Ninh"], await Names(new ProvinceQueryModel { Cap = "TỈNH" }));
        // Of the seeded values, only Hải Phòng's Code HP contains "hp" when case is ignored.
        Assert.Equal(["Hải Phòng"], await Names(new ProvinceQueryModel { FullTextSearch = "hp" }));
        // A row that matches any one term is kept: "ninh" matches Bắc Ninh and "LA01" matches
        // Vientiane's MaTinhThanhPho.
        Assert.Equal(["Bắc Ninh", "Vientiane"], await Names(new ProvinceQueryModel { ListTextSearch = ["ninh", "LA01"] }));
        // Sorting by Code descending gives VT, HP, HN, BN.
        Assert.Equal(["Vientiane", "Hải Phòng", "Hà Nội", "Bắc Ninh"], await Names(new ProvinceQueryModel { Sort = "-Code" }));
    }

    [Fact]
    public async Task FindAsyncReadsByIdThroughTheCacheAndByMaTinhThanhPho()
    {
        Assert.Equal("Hà Nội", (await Call(x => x.FindAsync(_haNoi.Id))).Name);
        // ExecuteUpdateAsync writes straight to the database, bypassing the repository. Each Call
        // has its own scope and DbContext, so no tracked entity keeps the old name; only a cached
        // copy can still return Hà Nội.
        await _db.Call((DictionarySqlDbContext x) =>
            x.Provinces.Where(p => p.Id == _haNoi.Id).ExecuteUpdateAsync(s => s.SetProperty(p => p.Name, "Thủ đô")));

        Assert.Equal("Hà Nội", (await Call(x => x.FindAsync(_haNoi.Id))).Name);
        Assert.Equal("Hải Phòng", (await Call(x => x.FindAsync("31"))).Name);
    }

    [Fact]
    public async Task SaveAsyncInsertsAndUpdatesAndDropsTheCachedCopy()
    {
        // Saving with no Id inserts, and the returned entity carries the new Id. Reading it once
        // before the update means a stale cached copy could hide the change.
        var inserted = await Call(x => x.SaveAsync(new Province { Name = "Huế", Code = "HUE", Order = 4 }));
        Assert.Equal("Huế", (await Call(x => x.FindAsync(inserted.Id))).Name);

        await Call(x => x.SaveAsync(new Province { Id = inserted.Id, Name = "Thừa Thiên Huế", Code = "TTH", Order = 4 }));

        var updated = await Call(x => x.FindAsync(inserted.Id));
        Assert.Equal(("Thừa Thiên Huế", "TTH"), (updated.Name, updated.Code));
        // 4 seeded rows plus 1 inserted gives 5, so the second save updated the row rather than
        // adding one.
        Assert.Equal(5, (await Call(x => x.ListAllAsync(new ProvinceQueryModel()))).Count);
    }

    [Fact]
    public async Task PatchAsyncChangesOnlyTheFieldsGivenAndGivesNullForAMissingId()
    {
        // Reading first puts the row in the cache, so the patched values read below must not come
        // from a stale copy.
        await Call(x => x.FindAsync(_haNoi.Id));

        await Call(x => x.PatchAsync(new ProvinceRequestPatchUpdateModel { Id = _haNoi.Id, Name = "Thủ đô Hà Nội", Code = "", Order = 9 }));

        var patched = await Call(x => x.FindAsync(_haNoi.Id));
        // The empty Code and the null NormalizedName and CountryCode keep HN, Ha Noi and VN.
        // NormalizedName stays Ha Noi even though Name changed.
        Assert.Equal(("Thủ đô Hà Nội", "HN", "Ha Noi", "VN", 9), (patched.Name, patched.Code, patched.NormalizedName, patched.CountryCode, patched.Order));
        // No row has Id 999, and the test expects null rather than an exception.
        Assert.Null(await Call(x => x.PatchAsync(new ProvinceRequestPatchUpdateModel { Id = 999, Name = "None" })));
    }

    [Fact]
    public async Task DeleteAsyncRemovesTheRowAndItsCachedCopy()
    {
        // Reading the row first caches it, so a null read after the delete shows the cached copy
        // is gone too.
        await Call(x => x.FindAsync(_vientiane.Id));

        await Call(x => x.DeleteAsync(_vientiane.Id));

        Assert.Null(await Call(x => x.FindAsync(_vientiane.Id)));
        Assert.Equal(3, (await Call(x => x.ListAllAsync(new ProvinceQueryModel()))).Count);
        // A second delete of the same Id is expected to return null.
        Assert.Null(await Call(x => x.DeleteAsync(_vientiane.Id)));
    }
}
