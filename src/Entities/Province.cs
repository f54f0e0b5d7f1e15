/*
 * Province entity keyed by an int Id, which EF treats as store-generated by convention. The tests'
 * default listings follow Order.
 */
namespace GALREVAN.Dictionary.Entities;

public class Province
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? NormalizedName { get; set; }

    public string? Code { get; set; }

    public int? Region { get; set; }

    public string? CountryCode { get; set; }

    public string? MaTinhThanhPho { get; set; }

    public string? Cap { get; set; }

    public int Order { get; set; }
}
