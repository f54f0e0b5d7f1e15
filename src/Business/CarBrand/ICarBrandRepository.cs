/*
 * Declares the car brand repository contract; it has no members.
 */
namespace GALREVAN.Dictionary.Business.CarBrand;

public interface ICarBrandRepository
{
}
