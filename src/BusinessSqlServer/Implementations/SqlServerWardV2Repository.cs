/*
 * Stores and queries WardV2 records through DictionarySqlDbContext and keeps a per-id cache entry
 * in front of single-record lookups. Only FindAsync reads through the cache. Save and delete write
 * to the database and then remove the matching cache key, so the next FindAsync reloads from the
 * database. Listing builds a filtered query in BuildQueryable and hands it to the shared paging
 * extension.
 */
using LinqKit;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Dictionary.Business.ProvinceV2;
using GALREVAN.Dictionary.DbSqlServer;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models.CountryModels;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.DB.Extensions;

namespace GALREVAN.Dictionary.BusinessSqlServer.Implementations;

public class SqlServerWardV2Repository : IWardV2Repository
{
    private const string CachePrefix = "WardV2-";

    private readonly DictionarySqlDbContext _dataContext;

    private readonly ICacheService _cacheService;

    public SqlServerWardV2Repository(
        DictionarySqlDbContext dataContext,
        ICacheService cacheService)
    {
        _dataContext = dataContext;
        _cacheService = cacheService;
    }

    /// <summary>
    /// CurrentPage and PageSize must both have values, or .Value throws before the query runs.
    /// </summary>
    public async Task<Pagination<WardV2>> GetAllAsync(WardV2QueryModel queryModel)
    {
        var q = BuildQueryable(queryModel);
        var sort = string.Empty;
        // An empty sort or "-Name" applies the default order, name then ward code, and passes an
        // empty sort string to paging. Any other value is reformatted and applied by GetPagedAsync
        // instead.
        if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-Name"))
        {
            q = q.OrderBy(x => x.Name)
                .ThenBy(x => x.WardCode);
        }
        else
        {
            sort = QueryUtils.FormatSortInput(queryModel.Sort);
        }

        return await q.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, sort);
    }

    public async Task<WardV2?> FindAsync(Guid id)
    {
        var key = BuildCacheKey(id);
        // The cache factory runs only when the key is missing or expired. It reads untracked, so
        // the returned object is not attached to the context.
        return await _cacheService.GetOrCreate(key, async () =>
            // Note that, this action just run while the cache is expire.
            await _dataContext.WardV2s.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id));
    }

    public async Task<WardV2?> FindByCodeAsync(string wardCode)
    {
        return await _dataContext.WardV2s.AsNoTracking().FirstOrDefaultAsync(x => x.WardCode == wardCode);
    }

    public async Task<IEnumerable<WardV2>> FindByProvideCodeAsync(string provinceCode)
    {
        return await _dataContext.WardV2s.AsNoTracking().Where(x => x.ProvinceCode == provinceCode).ToListAsync();
    }

    public async Task<WardV2> SaveAsync(WardV2 ward)
    {
        // Goes through the cache, so the entity found here is untracked. Update then attaches it
        // and marks it modified. The caller's object is returned, not the loaded one.
        var entity = await FindAsync(ward.Id);
        if (entity == null)
        {
            await _dataContext.WardV2s.AddAsync(ward);
        }
        else
        {
            entity.Name = ward.Name;
            entity.WardCode = ward.WardCode;
            entity.ProvinceCode = ward.ProvinceCode;

            _dataContext.WardV2s.Update(entity);
        }

        await _dataContext.SaveChangesAsync();

        // Invalidation runs only after SaveChangesAsync succeeds, so a failed save leaves the old
        // cache entry in place.
        InvalidCache(ward.Id);
        return ward;
    }

    public async Task<WardV2?> DeleteAsync(Guid id)
    {
        // A tracked query, unlike the lookups above, so Remove can delete the loaded instance
        // directly. A missing id returns null without touching the cache.
        var ward = await _dataContext.WardV2s.FirstOrDefaultAsync(x => x.Id == id);
        if (ward == null)
        {
            return null;
        }
        _dataContext.WardV2s.Remove(ward);
        await _dataContext.SaveChangesAsync();

        InvalidCache(ward.Id);
        return ward;
    }

    #region PrivateMethod
    private IQueryable<WardV2> BuildQueryable(WardV2QueryModel queryModel)
    {
        // Filters combine with AND. Each one is applied only when its field is set, and a blank
        // string counts as unset.
        var result = _dataContext.WardV2s.AsQueryable();

        if (queryModel.Id.HasValue)
        {
            result = result.Where(x => x.Id == queryModel.Id);
        }

        if (!string.IsNullOrWhiteSpace(queryModel.WardCode))
        {
            result = result.Where(x => x.WardCode == queryModel.WardCode);
        }

        if (!string.IsNullOrWhiteSpace(queryModel.Name))
        {
            // Name matches as a substring, while ward and province codes require exact equality.
            result = result.Where(x => x.Name.Contains(queryModel.Name));
        }

        if (!string.IsNullOrWhiteSpace(queryModel.ProvinceCode))
        {
            result = result.Where(x => x.ProvinceCode == queryModel.ProvinceCode);
        }

        return result;
    }

    private void InvalidCache(Guid id)
    {
        var key = BuildCacheKey(id);
        _cacheService.Remove(key);
    }

    /// <summary>
    /// For example, an id g produces the key "WardV2-g". FindAsync and InvalidCache must share this
    /// format for invalidation to hit the cached entry.
    /// </summary>
    private string BuildCacheKey(Guid id) => $"{CachePrefix}{id}";
    #endregion
}
