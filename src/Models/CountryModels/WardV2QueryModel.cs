/*
 * Filter, sort and paging input for ward queries; unset fields are optional, as when Program lists
 * province 01's wards.
 */
namespace GALREVAN.Dictionary.Models.CountryModels;

public class WardV2QueryModel
{
    public Guid? Id { get; set; }

    public string? WardCode { get; set; }

    public string? Name { get; set; }

    public string? ProvinceCode { get; set; }

    public string? Sort { get; set; }

    public int? CurrentPage { get; set; }

    public int? PageSize { get; set; }
}
