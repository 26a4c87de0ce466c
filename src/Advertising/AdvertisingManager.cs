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
        static readonly global::System.Collections.Generic.Dictionary<global::System.EventHandler<AdRewardsChangedEventArgs>, global::System.EventHandler<AdRewardsChangedEventArgs2>> _AdRewardsHandlers =
            new global::System.Collections.Generic.Dictionary<global::System.EventHandler<AdRewardsChangedEventArgs>, global::System.EventHandler<AdRewardsChangedEventArgs2>>();

        public static event global::System.EventHandler<global::SeldaLor.Advertising.AdRewardsChangedEventArgs> AdRewardsChanged
        {
            add { lock (_AdRewardsHandlers) { _AdRewardsHandlers[value] = (sender, e) => value(sender, new AdRewardsChangedEventArgs(e)); AdvertisingManager2.AdRewardsChanged += _AdRewardsHandlers[value]; } }
            remove { lock (_AdRewardsHandlers) { if (_AdRewardsHandlers.Remove(value, out var handler)) AdvertisingManager2.AdRewardsChanged -= handler; } }
        }
        public static event global::System.EventHandler<string> BubbleIntegralWallFirePwChangeEvents { add { AdvertisingManager2.BubbleIntegralWallFirePwChangeEvents += value; } remove { AdvertisingManager2.BubbleIntegralWallFirePwChangeEvents -= value; } }
        public static event global::System.EventHandler<string> BubbleIntegralWallRewardsChanged { add { AdvertisingManager2.BubbleIntegralWallRewardsChanged += value; } remove { AdvertisingManager2.BubbleIntegralWallRewardsChanged -= value; } }
        public static event global::System.EventHandler<object> IntegralWallClosed { add { AdvertisingManager2.IntegralWallClosed += value; } remove { AdvertisingManager2.IntegralWallClosed -= value; } }
        public static int ExitAd() { return AdvertisingManager2.ExitAd(); }
        /// <summary>
        /// Overload gives each variant its own metadata name, OpenIntegralWall1 or
        /// OpenIntegralWall2, which Windows Runtime needs to tell same-named methods apart.
        /// </summary>
        [global::Windows.Foundation.Metadata.Overload("OpenIntegralWall1")]
        public static void OpenIntegralWall() { AdvertisingManager2.OpenIntegralWall(); }
        [global::Windows.Foundation.Metadata.Overload("OpenIntegralWall2")]
        public static void OpenIntegralWall(global::SeldaLor.INavigationCommand command) { AdvertisingManager2.OpenIntegralWall(command); }
        /// <summary>
        /// Takes the IActivatedEventArgs an app receives on activation, such as in OnActivated or
        /// OnLaunched.
        /// </summary>
        public static void ToastAd(global::Windows.ApplicationModel.Activation.IActivatedEventArgs args) { AdvertisingManager2.ToastAd(args); }
        // Explicit interface implementation
        string global::Windows.Foundation.IStringable.ToString() { return nameof(AdvertisingManager); }
    }
}
#pragma warning restore 0108 // new keyword hiding
