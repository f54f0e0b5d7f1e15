/*
 * Reads and writes ProvinceV2 rows keyed by Guid, in the same shape as the integer-keyed province
 * repository. BuildQueryable ANDs together the filters the query model sets; GetAllAsync pages the
 * result and ListAllAsync returns it whole. FindAsync(Guid) caches single rows by id, and
 * SaveAsync and DeleteAsync remove that id's cache entry after saving so later lookups reload.
 * Every public method and BuildQueryable are virtual, so a subclass can replace filtering or
 * persistence while keeping the rest.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.Dictionary.Business.ProvinceV2;
using GALREVAN.Dictionary.DbSqlServer;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models.CountryModels;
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
    public class SqlServerProvinceV2Repository : IProvinceV2Repository
    {
        /// <summary>
        /// This prefix is the same one the integer-keyed province cache uses. The keys still differ
        /// because a Guid's hyphenated 36-character text never equals an integer's digits.
        /// </summary>
        private const string CachePrefix = "Province-";
        private readonly DictionarySqlDbContext _dataContext;
        private readonly ICacheService _cacheService;

        public SqlServerProvinceV2Repository(DictionarySqlDbContext dataContext, ICacheService cacheService)
        {
            this._dataContext = dataContext;
            _cacheService = cacheService;
        }

        /// <summary>
        /// CurrentPage and PageSize must both have values, because reading .Value on a null one
        /// throws InvalidOperationException.
        /// </summary>
        public virtual async Task<Pagination<Entities.ProvinceV2>> GetAllAsync(Provincev2QueryModel queryModel)
        {
            // Xây dựng dữ liệu truy vấn
            var queryable = BuildQueryable(queryModel);

            // Thiết lập tham số sắp xếp và thứ tự            
            string orderBy = string.Empty;
            // An empty sort, or exactly "-Name", orders ascending by Name and then ShortName. In
            // that case orderBy stays empty and the ordering sits on the query itself.
            if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-Name"))
            {
                queryable = queryable.OrderBy(x => x.Name).ThenBy(x => x.ShortName);
            }
            else
            {
                // Phần logic xử lý dữ liệu đầu vào
                orderBy = QueryUtils.FormatSortInput(queryModel.Sort);
            }

            // Trả dữ liệu truy vấn
            return await queryable.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, orderBy);
        }

        public virtual async Task<List<Entities.ProvinceV2>> ListAllAsync(Provincev2QueryModel queryModel)
        {
            // Xây dựng dữ liệu truy vấn
            var queryable = BuildQueryable(queryModel);

            // Thiết lập tham số sắp xếp và thứ tự            
            if (string.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-Name"))
            {
                queryable = queryable.OrderBy(x => x.Name).ThenBy(x => x.ShortName);
            }
            else
            {
                // Phần logic xử lý dữ liệu đầu vào
                string orderBy = QueryUtils.FormatSortInput(queryModel.Sort);
                // No paging helper runs here, so the formatted sort string is applied to the query
                // directly.
                queryable = queryable.ApplySorting(orderBy);
            }

            // Trả dữ liệu truy vấn
            return await queryable.ToListAsync();
        }

        protected virtual IQueryable<Entities.ProvinceV2> BuildQueryable(Provincev2QueryModel queryModel)
        {
            // The name text is stripped with Utils.RemoveVietnameseSign and then tested against
            // Name itself, not a separate normalized column.
            var nameQuery = Utils.RemoveVietnameseSign(queryModel.Name);
            // An empty or whitespace name makes the first condition true for every row, so no rows
            // are dropped.
            var queryable = _dataContext.ProvinceV2s.Where(x => string.IsNullOrWhiteSpace(nameQuery) || x.Name.Contains(nameQuery));

            if (!string.IsNullOrWhiteSpace(queryModel.CountryCode))
            {
                queryable = queryable.Where(x => x.CountryCode == queryModel.CountryCode);
            }
            if (queryModel.FullTextSearch != null && !string.IsNullOrEmpty(queryModel.FullTextSearch))
            {
                // FullTextSearch looks only at Name, lowering both sides for a case-insensitive
                // substring match.
                queryable = queryable.Where(sp => sp.Name.ToLower().Contains(queryModel.FullTextSearch.ToLower()));
            }
            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Any())
            {
                // The predicate gains one OR branch per term. With ["an", "bi"], a row is kept if
                // its Name or ShortName contains either term ignoring case, and the group is then
                // ANDed with the other filters.
                var predicate = LinqKit.PredicateBuilder.New<Entities.ProvinceV2>();

                foreach (var ts in queryModel.ListTextSearch)
                {
                    predicate = predicate.Or(p => p.Name.ToLower().Contains(ts.ToLower())
                                                  || p.ShortName.ToLower().Contains(ts.ToLower())
                    );
                }
                queryable = queryable.Where(predicate);
            }
            // ProvinceCode, ShortName, RegionCode and Id must each match exactly when they are
            // given.
            if (!string.IsNullOrWhiteSpace(queryModel.ProvinceCode))
            {
                queryable = queryable.Where(x => x.ProvinceCode == queryModel.ProvinceCode);
            }
            if (!string.IsNullOrWhiteSpace(queryModel.ShortName))
            {
                queryable = queryable.Where(x => x.ShortName == queryModel.ShortName);
            }
            if (!string.IsNullOrWhiteSpace(queryModel.RegionCode))
            {
                queryable = queryable.Where(x => x.RegionCode == queryModel.RegionCode);
            }
            if (queryModel.Id.HasValue)
            {
                queryable = queryable.Where(x => x.Id == queryModel.Id.Value);
            }
            return queryable;
        }

        /// <summary>
        /// Lookups by id go through the cache: a hit skips the query, and a miss runs the untracked
        /// database lookup for that key.
        /// </summary>
        public virtual async Task<Entities.ProvinceV2> FindAsync(Guid id)
        {
            var key = BuildCacheKey(id);
            return await _cacheService.GetOrCreate(key, async () =>
            {
                return await _dataContext.ProvinceV2s.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id);
            });
        }

        /// <summary>
        /// A lookup by exact ProvinceCode queries the database directly, bypassing the cache, and
        /// returns the first match or null.
        /// </summary>
        public virtual async Task<Entities.ProvinceV2> FindByCode(string code)
        {
            return await _dataContext.ProvinceV2s.AsNoTracking().FirstOrDefaultAsync(x => x.ProvinceCode == code);
        }

        public virtual async Task<Entities.ProvinceV2> SaveAsync(Entities.ProvinceV2 province)
        {
            // The existing row comes back untracked from the cached lookup, so the Update call
            // below attaches it as modified.
            var updatedProvince = await FindAsync(province.Id);
            if (updatedProvince == null)
            {
                // An unknown id inserts the argument, keeping the Guid it already carries.
                await _dataContext.ProvinceV2s.AddAsync(province);
            }
            else
            {
                // Every field but the id is copied over the stored row.
                updatedProvince.Name = province.Name;
                updatedProvince.ShortName = province.ShortName;
                updatedProvince.ProvinceCode = province.ProvinceCode;
                updatedProvince.PlaceType = province.PlaceType;
                updatedProvince.RegionCode = province.RegionCode;
                updatedProvince.CountryCode = province.CountryCode;
                _dataContext.ProvinceV2s.Update(updatedProvince);
            }
            await _dataContext.SaveChangesAsync();
            // Dropping the key after the save forces the next FindAsync(id) to reload from the
            // database.
            InvalidCache(province.Id);
            // The argument is returned as it was passed, not the loaded row.
            return province;
        }

        public virtual async Task<Entities.ProvinceV2> DeleteAsync(Guid id)
        {
            // The row is loaded with tracking and outside the cache, so Remove works on the entity
            // this context holds; an unknown id returns null and nothing is saved.
            var province = await _dataContext.ProvinceV2s.FirstOrDefaultAsync(x => x.Id == id);
            if (province == null)
            {
                return null;
            }
            _dataContext.ProvinceV2s.Remove(province);
            await _dataContext.SaveChangesAsync();
            InvalidCache(province.Id);
            return province;
        }

        private void InvalidCache(Guid id)
        {
            var key = BuildCacheKey(id);
            _cacheService.Remove(key);
        }

        /// <summary>
        /// For example, a Guid id yields "Province-" followed by its hyphenated text.
        /// </summary>
        private string BuildCacheKey(Guid id)
        {
            return $"{CachePrefix}{id}";
        }
    }
}
