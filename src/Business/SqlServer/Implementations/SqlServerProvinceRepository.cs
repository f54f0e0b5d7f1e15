/*
 * Reads and writes province rows in the SQL Server dictionary context, and caches single-row
 * lookups by integer id. GetAllAsync and ListAllAsync both start from BuildQueryable, which ANDs
 * together whichever filters the query model fills in. Each then applies either the default
 * Order-then-Name ordering or a caller-supplied sort string. FindAsync(int) goes through the cache
 * under a key built from the id, and SaveAsync, PatchAsync and DeleteAsync each call InvalidCache
 * after saving so the next id lookup reloads from the database. SaveAsync and PatchAsync load the
 * existing row through that cached lookup before changing it.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Dictionary.Business.Province;
using GALREVAN.Dictionary.DbSqlServer;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Extensions;
using GALREVAN.Framework.DB.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.Dictionary.Business.SqlServer.Implementations
{
    public class SqlServerProvinceRepository : IProvinceRepository
    {
        /// <summary>
        /// Cache keys are this prefix followed by the id, so id 42 becomes "Province-42".
        /// </summary>
        private const string CachePrefix = "Province-";
        private readonly DictionarySqlDbContext _dataContext;
        private readonly ICacheService _cacheService;

        public SqlServerProvinceRepository(DictionarySqlDbContext dataContext
            , ICacheService cacheService)
        {
            this._dataContext = dataContext;
            this._cacheService = cacheService;
        }

        /// <summary>
        /// CurrentPage and PageSize must both have values, because reading .Value on a null one
        /// throws InvalidOperationException.
        /// </summary>
        public async Task<Pagination<Entities.Province>> GetAllAsync(ProvinceQueryModel queryModel)
        {
            // Xây dựng dữ liệu truy vấn
            var queryable = BuildQueryable(queryModel);

            // Thiết lập tham số sắp xếp và thứ tự            
            string orderBy = string.Empty;
            // An empty sort, or exactly "-LastModifiedOnDate" (a case-sensitive comparison), falls
            // back to Order then Name. In that case orderBy stays empty and the ordering is set on
            // the query itself.
            if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-LastModifiedOnDate"))
            {
                queryable = queryable.OrderBy(x => x.Order).ThenBy(x => x.Name);
            }
            else
            {
                // Phần logic xử lý dữ liệu đầu vào
                orderBy = QueryUtils.FormatSortInput(queryModel.Sort);
            }

            // Trả dữ liệu truy vấn
            return await queryable.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, orderBy);
        }

        public async Task<List<Entities.Province>> ListAllAsync(ProvinceQueryModel queryModel)
        {
            // Xây dựng dữ liệu truy vấn
            var queryable = BuildQueryable(queryModel);

            // Thiết lập tham số sắp xếp và thứ tự            
            if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-LastModifiedOnDate"))
            {
                queryable = queryable.OrderBy(x => x.Order).ThenBy(x => x.Name);
            }
            else
            {
                // Phần logic xử lý dữ liệu đầu vào
                string orderBy = QueryUtils.FormatSortInput(queryModel.Sort);
                // GetAllAsync hands the sort string to GetPagedAsync, but no paging helper runs
                // here, so the sorting is applied to the query directly.
                queryable = queryable.ApplySorting(orderBy);
            }

            // Trả dữ liệu truy vấn
            return await queryable.ToListAsync();
        }

        /// <summary>
        /// Each filter is added only when its model field is set, and all of them combine with AND,
        /// so with no field set every province row matches.
        /// </summary>
        private IQueryable<Entities.Province> BuildQueryable(ProvinceQueryModel queryModel)
        {
            // The name text passes through Utils.RemoveVietnameseSign and is then matched as a
            // substring of NormalizedName rather than Name.
            var nameQuery = Utils.RemoveVietnameseSign(queryModel.Name);
            // When the name is empty or whitespace, the first condition is true for every row, so
            // this Where keeps everything.
            var queryable = _dataContext.Provinces.Where(x => string.IsNullOrWhiteSpace(nameQuery) || x.NormalizedName.Contains(nameQuery));

            if (!string.IsNullOrWhiteSpace(queryModel.CountryCode))
            {
                queryable = queryable.Where(x => x.CountryCode == queryModel.CountryCode);
            }
            if (!string.IsNullOrWhiteSpace(queryModel.MaTinhThanhPho))
            {
                // MaTinhThanhPho matches as a substring with no case change, while CountryCode
                // above must match exactly.
                queryable = queryable.Where(x => x.MaTinhThanhPho.Contains(queryModel.MaTinhThanhPho));
            }
            if (!string.IsNullOrEmpty(queryModel.Cap))
            {
                // Cap is compared case-insensitively by lowering both sides before the substring
                // test.
                queryable = queryable.Where(sp => sp.Cap.ToLower().Contains(queryModel.Cap.ToLower()));
            }
            if (queryModel.FullTextSearch != null && !string.IsNullOrEmpty(queryModel.FullTextSearch))
            {
                // A single search term matches rows whose Code or Name contains it ignoring case,
                // or whose MaTinhThanhPho contains it exactly as written.
                queryable = queryable.Where(sp => sp.Code.ToLower().Contains(queryModel.FullTextSearch.ToLower())
                                               || sp.Name.ToLower().Contains(queryModel.FullTextSearch.ToLower())
                                               || sp.MaTinhThanhPho.Contains(queryModel.FullTextSearch)
                                               );
            }

            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Any())
            {
                // The predicate gains one OR branch per term. With ["ha", "hue"], a row is kept if
                // its Name, Code or MaTinhThanhPho contains either term, and the whole group is
                // then ANDed with the earlier filters.
                var predicate = LinqKit.PredicateBuilder.New<Entities.Province>();

                foreach (var ts in queryModel.ListTextSearch)
                {
                    predicate = predicate.Or(p => p.Name.ToLower().Contains(ts.ToLower())
                                                  || p.Code.ToLower().Contains(ts.ToLower())
                                                  || p.MaTinhThanhPho.Contains(ts)
                    );
                }
                queryable = queryable.Where(predicate);
            }
            return queryable;
        }

        /// <summary>
        /// Lookups by id go through the cache: a hit returns the stored entity without a query, and
        /// a miss runs the untracked database lookup for that key.
        /// </summary>
        public async Task<Entities.Province> FindAsync(int id)
        {
            var key = BuildCacheKey(id);
            return await _cacheService.GetOrCreate(key, async () =>
            {
                return await _dataContext.Provinces.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id);
            });
        }

        /// <summary>
        /// A lookup by exact MaTinhThanhPho goes straight to the database without the cache and
        /// returns the first matching row, or null.
        /// </summary>
        public async Task<Entities.Province> FindAsync(string maTinhThanhPho)
        {
            return await _dataContext.Provinces.AsNoTracking().FirstOrDefaultAsync(x => x.MaTinhThanhPho == maTinhThanhPho);
        }

        public async Task<Entities.Province> SaveAsync(Entities.Province province)
        {
            // The existing row comes from the cached, untracked lookup, so the Update call below
            // is what makes the context track it as modified.
            var updatedProvince = await FindAsync(province.Id);
            if (updatedProvince == null)
            {
                // When no row has this id, the argument itself is inserted.
                await _dataContext.Provinces.AddAsync(province);
            }
            else
            {
                updatedProvince.Name = province.Name;
                updatedProvince.NormalizedName = province.NormalizedName;
                updatedProvince.Code = province.Code;
                updatedProvince.Region = province.Region;
                updatedProvince.CountryCode = province.CountryCode;
                updatedProvince.MaTinhThanhPho = province.MaTinhThanhPho;
                updatedProvince.Cap = province.Cap;
                updatedProvince.Order = province.Order;
                _dataContext.Provinces.Update(updatedProvince);
            }
            await _dataContext.SaveChangesAsync();
            // Removing the key after the save means the next FindAsync(id) reads the new values
            // from the database.
            InvalidCache(province.Id);
            // The argument is returned as it was passed, not the loaded row that received its
            // values.
            return province;
        }

        /// <summary>
        /// Returns null and saves nothing when the id is unknown. Only Name, NormalizedName, Code,
        /// Region, CountryCode and Order can change here, and a null or empty string or an absent
        /// nullable value keeps the stored value.
        /// </summary>
        public async Task<Entities.Province> PatchAsync(Models.ProvinceRequestPatchUpdateModel province)
        {
            var updatedProvince = await FindAsync(province.Id);

            if (updatedProvince != null)
            {
                if (!string.IsNullOrEmpty(province.Name))
                {
                    updatedProvince.Name = province.Name;
                }
                if (!string.IsNullOrEmpty(province.NormalizedName))
                {
                    updatedProvince.NormalizedName = province.NormalizedName;
                }
                if (!string.IsNullOrEmpty(province.Code))
                {
                    updatedProvince.Code = province.Code;
                }
                if (province.Region.HasValue)
                {
                    updatedProvince.Region = province.Region;
                }
                if (!string.IsNullOrEmpty(province.CountryCode))
                {
                    updatedProvince.CountryCode = province.CountryCode;
                }
                if (province.Order.HasValue)
                {
                    updatedProvince.Order = province.Order.Value;
                }

                _dataContext.Provinces.Update(updatedProvince);
                await _dataContext.SaveChangesAsync();
                InvalidCache(updatedProvince.Id);
            }

            return updatedProvince;
        }

        public async Task<Entities.Province> DeleteAsync(int id)
        {
            // The row is loaded here with tracking and without the cache, so Remove acts on an
            // entity this context already tracks.
            var province = await _dataContext.Provinces.FirstOrDefaultAsync(x => x.Id == id);
            if (province == null)
            {
                // An unknown id returns null and nothing is saved.
                return null;
            }
            _dataContext.Provinces.Remove(province);
            await _dataContext.SaveChangesAsync();
            InvalidCache(province.Id);
            return province;
        }

        private void InvalidCache(int id)
        {
            var key = BuildCacheKey(id);
            _cacheService.Remove(key);
        }

        private string BuildCacheKey(int id)
        {
            return $"{CachePrefix}{id}";
        }
    }
}
