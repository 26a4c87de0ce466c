/*
 * Lists the static surface of AdvertisingManager: four events, plus ExitAd, the two wall overloads
 * and ToastAd. Reward changes carry AdRewardsChangedEventArgs, two integral-wall events carry
 * strings, and wall closing carries object.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor.Advertising
{
    [global::Windows.Foundation.Metadata.Guid(528099765u, 12490, 22585, 80, 56, 149, 82, 56, 69, 205, 123)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::SeldaLor.Advertising.AdvertisingManager))]
    internal interface IAdvertisingManagerStatic 
    {
        event global::System.EventHandler<global::SeldaLor.Advertising.AdRewardsChangedEventArgs> AdRewardsChanged;
        event global::System.EventHandler<string> BubbleIntegralWallFirePwChangeEvents;
        event global::System.EventHandler<string> BubbleIntegralWallRewardsChanged;
        event global::System.EventHandler<object> IntegralWallClosed;
        int ExitAd();
        [global::Windows.Foundation.Metadata.Overload("OpenIntegralWall1")]
        void OpenIntegralWall();
        [global::Windows.Foundation.Metadata.Overload("OpenIntegralWall2")]
        void OpenIntegralWall(global::SeldaLor.INavigationCommand command);
        void ToastAd(global::Windows.ApplicationModel.Activation.IActivatedEventArgs args);
    }
}
#pragma warning restore 0108 // new keyword hiding
