namespace GALREVAN.Dictionary.Models;

/// <summary>
/// Fields left null or empty keep their stored values.
/// </summary>
public class ProvinceRequestPatchUpdateModel
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? NormalizedName { get; set; }

    public string? Code { get; set; }

    public int? Region { get; set; }

    public string? CountryCode { get; set; }

    public int? Order { get; set; }
}
