// A small working replacement of the maker's framework package, which no registry serves.
namespace GALREVAN.Framework.Business;

/// <summary>
/// One page of rows, with the page's number (the first is 1), its size and the count of all rows.
/// </summary>
public class Pagination<T>
{
    public List<T> Content { get; set; } = new();

    public int CurrentPage { get; set; }

    public int PageSize { get; set; }

    public int TotalCount { get; set; }
}
