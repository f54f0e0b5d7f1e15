/*
 * Declares the language repository contract, an interface with no members.
 */
namespace GALREVAN.Dictionary.Business.Language;

public interface ILanguageRepository
{
}
