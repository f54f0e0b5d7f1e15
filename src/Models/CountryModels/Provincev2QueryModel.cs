/*
 * Filter, sort and paging input for ProvinceV2 queries. Each field is optional; the tests expect
 * each filter that is set to narrow the rows, and Sort to use "-Field" items separated by commas.
 */
namespace GALREVAN.Dictionary.Models.CountryModels;

public class Provincev2QueryModel
{
    public string? Name { get; set; }

    public string? CountryCode { get; set; }

    public string? FullTextSearch { get; set; }

    public List<string>? ListTextSearch { get; set; }

    public string? ProvinceCode { get; set; }

    public string? ShortName { get; set; }

    public string? RegionCode { get; set; }

    public Guid? Id { get; set; }

    public string? Sort { get; set; }

    public int? CurrentPage { get; set; }

    public int? PageSize { get; set; }
}
