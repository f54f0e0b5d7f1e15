/*
 * Declares the system parameter category repository contract, which has no members.
 */
namespace GALREVAN.Dictionary.SystemParameters.Business;

public interface ISysParamCategoryRepository
{
}
