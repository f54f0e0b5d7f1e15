/*
 * Empty class implementing ITimezoneRepository; it has no members.
 */
namespace GALREVAN.Dictionary.Business.Timezones;

public class SqlTimezoneRepository : ITimezoneRepository
{
}
