/*
 * FAQ repository class with no members, implementing the empty IFaQsRepository.
 */
namespace GALREVAN.Dictionary.FaQs.Business;

public class SqlFaQsesRepository : IFaQsRepository
{
}
