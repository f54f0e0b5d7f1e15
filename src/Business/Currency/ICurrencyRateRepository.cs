/*
 * Declares the currency rate repository contract, which has no members.
 */
namespace GALREVAN.Dictionary.Business.Currency;

public interface ICurrencyRateRepository
{
}
