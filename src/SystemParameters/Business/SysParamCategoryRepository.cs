/*
 * Empty class implementing ISysParamCategoryRepository; it has no members.
 */
namespace GALREVAN.Dictionary.SystemParameters.Business;

public class SysParamCategoryRepository : ISysParamCategoryRepository
{
}
