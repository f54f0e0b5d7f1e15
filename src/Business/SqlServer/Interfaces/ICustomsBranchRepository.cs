/*
 * Declares the customs branch repository contract, which has no members.
 */
namespace GALREVAN.Dictionary.Business.SqlServer.Interfaces;

public interface ICustomsBranchRepository
{
}
