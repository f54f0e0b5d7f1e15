/*
 * Declares the timezone repository contract; the registration tests resolve it.
 */
namespace GALREVAN.Dictionary.Business.Timezones;

public interface ITimezoneRepository
{
}
