/*
 * Declares the interface reserved for AdControl. Its seven properties, six events and four methods
 * are the same ones AdControl lists, and this interface is how those members reach Windows Runtime
 * callers.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor.Advertising.UI
{
    [global::Windows.Foundation.Metadata.Guid(4085706198u, 10212, 22831, 105, 207, 53, 251, 10, 223, 14, 89)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::SeldaLor.Advertising.UI.AdControl))]
    internal interface IAdControlClass 
    {
        string AdUnitId { get; set; }
        int AutoRefreshIntervalInSeconds { get; set; }
        global::Windows.UI.Xaml.Visibility CloseIconVisibility { get; set; }
        bool IsAutoCollapseEnabled { get; set; }
        bool IsAutoRefreshEnabled { get; set; }
        /// <summary>
        /// Read-only, so callers can see the suspended state but cannot set it through this
        /// interface.
        /// </summary>
        bool IsSuspended { get; }
        string MobileAdUnitId { get; set; }
        /// <summary>
        /// Five events carry XAML RoutedEventArgs and ErrorOccurred carries AdErrorEventArgs; all
        /// use the Windows.Foundation EventHandler form, in which the sender arrives as object.
        /// </summary>
        event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdClicked;
        event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdClosed;
        event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdImageOver;
        event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdRefreshed;
        event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdVideoCompleted;
        event global::System.EventHandler<global::SeldaLor.Advertising.AdErrorEventArgs> ErrorOccurred;
        void ChangeWidthAndHeight(int width, int height);
        void Refresh();
        void Resume();
        void Suspend();
    }
}
#pragma warning restore 0108 // new keyword hiding
