/*
 * ProvinceV2 entity keyed by a Guid Id; the tests find rows by ProvinceCode.
 */
namespace GALREVAN.Dictionary.Entities;

public class ProvinceV2
{
    public Guid Id { get; set; }

    public string? Name { get; set; }

    public string? ShortName { get; set; }

    public string? PlaceType { get; set; }

    public string? RegionCode { get; set; }

    public string? CountryCode { get; set; }

    public string? ProvinceCode { get; set; }
}
