/*
 * Declares the system parameter repository contract, an interface without members.
 */
namespace GALREVAN.Dictionary.SystemParameters.Business;

public interface ISysParamRepository
{
}
