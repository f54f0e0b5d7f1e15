/*
 * Ward entity keyed by a Guid; ProvinceCode names its province as text.
 */
namespace GALREVAN.Dictionary.Entities;

public class WardV2
{
    public Guid Id { get; set; }

    public string? Name { get; set; }

    public string? WardCode { get; set; }

    public string? ProvinceCode { get; set; }
}
