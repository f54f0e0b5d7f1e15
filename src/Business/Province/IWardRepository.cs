/*
 * Declares the ward repository contract; it has no members.
 */
namespace GALREVAN.Dictionary.Business.Province;

public interface IWardRepository
{
}
