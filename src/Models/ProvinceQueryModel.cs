/*
 * Filter, sort and paging input for Province queries. The tests expect Cap to match ignoring case,
 * and ListTextSearch to keep rows that match any one term.
 */
namespace GALREVAN.Dictionary.Models;

public class ProvinceQueryModel
{
    public string? Name { get; set; }

    public string? CountryCode { get; set; }

    public string? MaTinhThanhPho { get; set; }

    public string? Cap { get; set; }

    public string? FullTextSearch { get; set; }

    public List<string>? ListTextSearch { get; set; }

    public string? Sort { get; set; }

    public int? CurrentPage { get; set; }

    public int? PageSize { get; set; }
}
