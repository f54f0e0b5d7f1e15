/*
 * Empty class implementing ISysParamService; it has no members.
 */
namespace GALREVAN.Dictionary.SystemParameters.Business;

public class SysParamService : ISysParamService
{
}
