/*
 * Ward repository class with no members, implementing IWardRepository.
 */
using GALREVAN.Dictionary.Business.Province;

namespace GALREVAN.Dictionary.Business.SqlServer.Implementations;

public class SqlServerWardRepository : IWardRepository
{
}
