/*
 * Declares AdvertisingManager as a holder of static members only. The Static attribute routes its
 * four events, ExitAd, the two OpenIntegralWall overloads and ToastAd through
 * IAdvertisingManagerStatic. With no constructor and no Activatable attribute, Windows Runtime
 * callers cannot instantiate it.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor.Advertising
{
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.Static(typeof(global::SeldaLor.Advertising.IAdvertisingManagerStatic), 17301504u)]
    public sealed class AdvertisingManager : global::SeldaLor.Advertising.IAdvertisingManagerClass,
        global::Windows.Foundation.IStringable
    {
        // Methods
        public static extern event global::System.EventHandler<global::SeldaLor.Advertising.AdRewardsChangedEventArgs> AdRewardsChanged;
        public static extern event global::System.EventHandler<string> BubbleIntegralWallFirePwChangeEvents;
        public static extern event global::System.EventHandler<string> BubbleIntegralWallRewardsChanged;
        public static extern event global::System.EventHandler<object> IntegralWallClosed;
        public static extern int ExitAd();
        /// <summary>
        /// Overload gives each variant its own metadata name, OpenIntegralWall1 or
        /// OpenIntegralWall2, which Windows Runtime needs to tell same-named methods apart.
        /// </summary>
        [global::Windows.Foundation.Metadata.Overload("OpenIntegralWall1")]
        public static extern void OpenIntegralWall();
        [global::Windows.Foundation.Metadata.Overload("OpenIntegralWall2")]
        public static extern void OpenIntegralWall(global::SeldaLor.INavigationCommand command);
        /// <summary>
        /// Takes the IActivatedEventArgs an app receives on activation, such as in OnActivated or
        /// OnLaunched.
        /// </summary>
        public static extern void ToastAd(global::Windows.ApplicationModel.Activation.IActivatedEventArgs args);
        // Explicit interface implementation
        extern string global::Windows.Foundation.IStringable.ToString();
    }
}
#pragma warning restore 0108 // new keyword hiding
