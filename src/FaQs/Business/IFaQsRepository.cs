/*
 * Declares the FAQ repository contract, an interface with no members.
 */
namespace GALREVAN.Dictionary.FaQs.Business;

public interface IFaQsRepository
{
}
