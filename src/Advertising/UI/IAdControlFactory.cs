/*
 * Declares the factory behind AdControl's three-argument constructor; CreateAdControl returns a
 * new AdControl built from two ad unit ids and the auto-refresh flag.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor.Advertising.UI
{
    [global::Windows.Foundation.Metadata.Guid(963416434u, 30214, 23608, 87, 206, 78, 14, 79, 52, 49, 161)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::SeldaLor.Advertising.UI.AdControl))]
    internal interface IAdControlFactory 
    {
        global::SeldaLor.Advertising.UI.AdControl CreateAdControl(string adUnitId, string mobileadUnitId, bool isAutoRefreshEnabled);
    }
}
#pragma warning restore 0108 // new keyword hiding
