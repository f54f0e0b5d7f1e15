/*
 * Declares the bank repository contract, which has no members to implement.
 */
namespace GALREVAN.Dictionary.Business.Bank;

public interface IBankRepository
{
}
