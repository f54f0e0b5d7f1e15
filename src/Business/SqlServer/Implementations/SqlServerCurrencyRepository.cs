/*
 * Currency repository class, empty, implementing the ICurrencyRepository contract.
 */
using GALREVAN.Dictionary.Business.Currency;

namespace GALREVAN.Dictionary.Business.SqlServer.Implementations;

public class SqlServerCurrencyRepository : ICurrencyRepository
{
}
