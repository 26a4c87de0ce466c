/*
 * Declares the interface reserved for StoreNavigationCommand; it carries only ToString, so that
 * class's own surface is its type and its text form.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor
{
    [global::Windows.Foundation.Metadata.Guid(4270067390u, 1188, 22471, 90, 189, 199, 192, 134, 65, 204, 202)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::SeldaLor.StoreNavigationCommand))]
    internal interface IStoreNavigationCommandClass 
    {
        string ToString();
    }
}
#pragma warning restore 0108 // new keyword hiding
