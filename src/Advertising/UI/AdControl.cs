/*
 * Declares AdControl, a XAML ContentControl that expects a Grid template part named Content and a
 * FrameworkElement part named CloseIcon. It can be created with no arguments, or through
 * IAdControlFactory with two ad unit ids and an auto-refresh flag. It reports clicks, closing,
 * refreshes, video completion and errors through events.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor.Advertising.UI
{
    /// <summary>
    /// WebHostHidden keeps the control out of JavaScript projections, as required for a class that
    /// derives from XAML types.
    /// </summary>
    [global::Windows.Foundation.Metadata.WebHostHidden]
    [global::Windows.UI.Xaml.TemplatePartAttribute(Name = "Content", Type = typeof(global::Windows.UI.Xaml.Controls.Grid))]
    [global::Windows.UI.Xaml.TemplatePartAttribute(Name = "CloseIcon", Type = typeof(global::Windows.UI.Xaml.FrameworkElement))]
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.Activatable(17301504u)]
    [global::Windows.Foundation.Metadata.Activatable(typeof(global::SeldaLor.Advertising.UI.IAdControlFactory), 17301504u)]
    public sealed class AdControl : global::Windows.UI.Xaml.Controls.ContentControl, global::SeldaLor.Advertising.UI.IAdControlClass,
        global::Windows.Foundation.IStringable
    {
        // Constructors
        public extern AdControl();
        /// <summary>
        /// This constructor is the one IAdControlFactory.CreateAdControl declares, with parameters
        /// matching AdUnitId, MobileAdUnitId and IsAutoRefreshEnabled.
        /// </summary>
        public extern AdControl(string adUnitId, string mobileadUnitId, bool isAutoRefreshEnabled);
        // Methods
        public extern string AdUnitId { get; set; }
        public extern int AutoRefreshIntervalInSeconds { get; set; }
        /// <summary>
        /// Typed as XAML Visibility, so Visible and Collapsed are the only possible values.
        /// </summary>
        public extern global::Windows.UI.Xaml.Visibility CloseIconVisibility { get; set; }
        public extern bool IsAutoCollapseEnabled { get; set; }
        public extern bool IsAutoRefreshEnabled { get; set; }
        public extern bool IsSuspended { get; }
        public extern string MobileAdUnitId { get; set; }
        public extern event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdClicked;
        public extern event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdClosed;
        public extern event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdImageOver;
        public extern event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdRefreshed;
        public extern event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdVideoCompleted;
        public extern event global::System.EventHandler<global::SeldaLor.Advertising.AdErrorEventArgs> ErrorOccurred;
        /// <summary>
        /// Takes whole ints, separate from the double Width and Height the control also inherits
        /// from FrameworkElement.
        /// </summary>
        public extern void ChangeWidthAndHeight(int width, int height);
        public extern void Refresh();
        public extern void Resume();
        public extern void Suspend();
        // Explicit interface implementation
        extern string global::Windows.Foundation.IStringable.ToString();
    }
}
#pragma warning restore 0108 // new keyword hiding
