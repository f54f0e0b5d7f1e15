/*
 * Tests the ward repository against a seeded database: each test's constructor seeds four wards in
 * two provinces and Dispose releases the database. Call hands each lambda to the database helper,
 * which supplies an IWardV2Repository, or a DictionarySqlDbContext when a test needs to write
 * around the repository. The tests cover paging, sorting, filtering, lookups, saving and deleting.
 */
using GALREVAN.Dictionary.Business.ProvinceV2;
using GALREVAN.Dictionary.DbSqlServer;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models.CountryModels;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Dictionary.Tests;

public sealed class WardV2RepositoryTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from the same four seeded
    /// wards.
    /// </summary>
    private readonly SqliteDictionary _db = new();

    private readonly WardV2 _phucXa = new() { Name = "Phuc Xa", WardCode = "00001", ProvinceCode = "01" };
    private readonly WardV2 _trucBach = new() { Name = "Truc Bach", WardCode = "00004", ProvinceCode = "01" };
    private readonly WardV2 _benNghe = new() { Name = "Ben Nghe", WardCode = "26734", ProvinceCode = "79" };
    private readonly WardV2 _benThanh = new() { Name = "Ben Thanh", WardCode = "26737", ProvinceCode = "79" };

    /// <summary>
    /// Constructors can't await, so seeding blocks until done before any test runs.
    /// </summary>
    public WardV2RepositoryTests() => _db.Seed(_phucXa, _trucBach, _benNghe, _benThanh).Wait();

    public void Dispose() => _db.Dispose();

    private Task<T> Call<T>(Func<IWardV2Repository, Task<T>> call) => _db.Call(call);

    /// <summary>
    /// Forces page 1 of size 10 so all four seeded wards fit, letting each check compare the full
    /// filtered and sorted name list.
    /// </summary>
    private async Task<string?[]> Names(WardV2QueryModel query)
    {
        query.CurrentPage = 1;
        query.PageSize = 10;
        return (await Call(x => x.GetAllAsync(query))).Content.Select(x => x.Name).ToArray();
    }

    [Fact]
    public async Task GetAllAsyncPagesInTheDefaultOrderOrTheSortAskedAndFilters()
    {
        // With four wards and three per page, page 2 holds only the fourth ward, while TotalCount
        // still counts all four.
        var page = await Call(x => x.GetAllAsync(new WardV2QueryModel { CurrentPage = 2, PageSize = 3 }));

        Assert.Equal(["Truc Bach"], page.Content.Select(x => x.Name));
        Assert.Equal(4, page.TotalCount);
        Assert.Equal(["Ben Nghe", "Ben Thanh", "Phuc Xa", "Truc Bach"], await Names(new WardV2QueryModel { Sort = "-Name" }));
        Assert.Equal(["Truc Bach", "Phuc Xa"], await Names(new WardV2QueryModel { Sort = "-WardCode", ProvinceCode = "01" }));
        Assert.Equal(["Phuc Xa"], await Names(new WardV2QueryModel { Id = _phucXa.Id }));
        Assert.Equal(["Ben Thanh"], await Names(new WardV2QueryModel { WardCode = "26737" }));
        // "Ben" matches both Ben Nghe and Ben Thanh, so the name filter matches part of a name
        // rather than the whole name.
        Assert.Equal(["Ben Nghe", "Ben Thanh"], await Names(new WardV2QueryModel { Name = "Ben" }));
    }

    [Fact]
    public async Task FindAsyncReadsByIdThroughTheCacheAndByCodeAndByProvinceCode()
    {
        Assert.Equal("Phuc Xa", (await Call(x => x.FindAsync(_phucXa.Id)))!.Name);
        // Renames the row through the DbContext, so the repository's cache never sees the change.
        await _db.Call((DictionarySqlDbContext x) =>
            x.WardV2s.Where(w => w.Id == _phucXa.Id).ExecuteUpdateAsync(s => s.SetProperty(w => w.Name, "Ba Dinh")));

        // The old name still comes back, which shows the lookup by id is served from the cache.
        Assert.Equal("Phuc Xa", (await Call(x => x.FindAsync(_phucXa.Id)))!.Name);
        Assert.Equal("Ben Thanh", (await Call(x => x.FindByCodeAsync("26737")))!.Name);
        // Sorted here so the check doesn't depend on the order the repository returns.
        Assert.Equal(["Ben Nghe", "Ben Thanh"], (await Call(x => x.FindByProvideCodeAsync("79"))).Select(x => x.Name).Order());
    }

    [Fact]
    public async Task SaveAsyncInsertsAndUpdatesAndDeleteAsyncRemoves()
    {
        var inserted = await Call(x => x.SaveAsync(new WardV2 { Name = "Hang Bong", WardCode = "00070", ProvinceCode = "01" }));
        Assert.Equal("Hang Bong", (await Call(x => x.FindAsync(inserted.Id)))!.Name);

        await Call(x => x.SaveAsync(new WardV2 { Id = inserted.Id, Name = "Hoan Kiem", WardCode = "00071", ProvinceCode = "01" }));

        var updated = await Call(x => x.FindAsync(inserted.Id));
        Assert.Equal(("Hoan Kiem", "00071"), (updated!.Name, updated.WardCode));

        await Call(x => x.DeleteAsync(inserted.Id));

        Assert.Null(await Call(x => x.FindAsync(inserted.Id)));
        Assert.Equal(2, (await Call(x => x.FindByProvideCodeAsync("01"))).Count());
        // Deleting an id that no longer exists returns null.
        Assert.Null(await Call(x => x.DeleteAsync(inserted.Id)));
    }
}
