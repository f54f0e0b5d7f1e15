/*
 * Country repository class with no members, implementing ICountryRepository.
 */
using GALREVAN.Dictionary.Business.Country;

namespace GALREVAN.Dictionary.Business.SqlServer.Implementations;

public class SqlServerCountryRepository : ICountryRepository
{
}
