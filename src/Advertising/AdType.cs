/*
 * Internal ad formats: FullScreen, Interstitial and Banner, valued 0 to 2.
 */
namespace SeldaLor.Advertising
{
    internal enum AdType
    {
        FullScreen = 0,
        Interstitial = 1,
        Banner = 2,
    }
}
