/*
 * The currencies the store prices in, with the numbers the backend sends for them.
 */
namespace SeldaLor.Payment
{
    internal enum CurrencyKind
    {
        CNY = 0,
        USD = 1,
    }
}
