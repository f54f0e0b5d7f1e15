/*
 * Gender repository class with no members, implementing IGenderRepository.
 */
using GALREVAN.Dictionary.Business.SqlServer.Interfaces;

namespace GALREVAN.Dictionary.Business.SqlServer.Implementations;

public class SqlServerGenderRepository : IGenderRepository
{
}
