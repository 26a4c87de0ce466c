/*
 * Declares the interface reserved for AsyncError, exposing only ToString, so the error's text is
 * what Windows Runtime callers can read from it.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor
{
    [global::Windows.Foundation.Metadata.Guid(2351782589u, 36322, 20841, 112, 53, 219, 222, 37, 239, 81, 72)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::SeldaLor.AsyncError))]
    internal interface IAsyncErrorClass 
    {
        string ToString();
    }
}
#pragma warning restore 0108 // new keyword hiding
