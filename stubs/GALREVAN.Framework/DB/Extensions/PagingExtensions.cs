// A small working replacement of the maker's framework package, which no registry serves.
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common.Extensions;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Framework.DB.Extensions;

public static class PagingExtensions
{
    /// <summary>
    /// Orders by orderBy when it is not blank, counts all rows and reads page currentPage (the
    /// first is 1) of pageSize rows.
    /// </summary>
    public static async Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> queryable, int currentPage, int pageSize, string orderBy)
    {
        if (!string.IsNullOrWhiteSpace(orderBy))
        {
            queryable = queryable.ApplySorting(orderBy);
        }

        return new Pagination<T>
        {
            CurrentPage = currentPage,
            PageSize = pageSize,
            TotalCount = await queryable.CountAsync(),
            Content = await queryable.Skip((currentPage - 1) * pageSize).Take(pageSize).ToListAsync()
        };
    }
}
