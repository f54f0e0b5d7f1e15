// A small working replacement of the maker's framework package, which no registry serves.
namespace GALREVAN.Framework.Business;

public static class QueryUtils
{
    /// <summary>
    /// Turns "-Code,+Name,Order" into "Code desc,Name asc,Order asc", the text ApplySorting takes.
    /// </summary>
    public static string FormatSortInput(string sort)
    {
        var fields = sort.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(field => field.StartsWith('-')
                ? $"{field[1..]} desc"
                : $"{field.TrimStart('+')} asc");
        return string.Join(",", fields);
    }
}
