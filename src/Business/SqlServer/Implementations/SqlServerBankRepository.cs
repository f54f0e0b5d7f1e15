/*
 * Bank repository class with no members, implementing the empty IBankRepository.
 */
using GALREVAN.Dictionary.Business.Bank;

namespace GALREVAN.Dictionary.Business.SqlServer.Implementations;

public class SqlServerBankRepository : IBankRepository
{
}
