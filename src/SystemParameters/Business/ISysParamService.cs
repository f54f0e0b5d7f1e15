/*
 * Declares the system parameter service contract; the interface is empty.
 */
namespace GALREVAN.Dictionary.SystemParameters.Business;

public interface ISysParamService
{
}
