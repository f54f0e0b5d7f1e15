/*
 * Language repository class, empty, implementing the ILanguageRepository contract.
 */
using GALREVAN.Dictionary.Business.Language;

namespace GALREVAN.Dictionary.Business.SqlServer.Implementations;

public class SqlServerLanguageRepository : ILanguageRepository
{
}
