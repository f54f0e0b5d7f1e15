// A small working replacement of the maker's framework package, which no registry serves.
using System.Linq.Dynamic.Core;

namespace GALREVAN.Framework.Common.Extensions;

public static class QueryableExtensions
{
    /// <summary>
    /// Orders by text such as "Code desc,Name asc".
    /// </summary>
    public static IQueryable<T> ApplySorting<T>(this IQueryable<T> queryable, string orderBy)
    {
        return queryable.OrderBy(orderBy);
    }
}
