/*
 * Declares the country repository contract, an interface without members.
 */
namespace GALREVAN.Dictionary.Business.Country;

public interface ICountryRepository
{
}
