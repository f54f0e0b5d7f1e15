/*
 * Empty class implementing ISysParamRepository; it has no members.
 */
namespace GALREVAN.Dictionary.SystemParameters.Business;

public class SysParamRepository : ISysParamRepository
{
}
