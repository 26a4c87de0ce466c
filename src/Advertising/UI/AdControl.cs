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
        readonly global::Windows.UI.Xaml.Controls.Grid _Root = new global::Windows.UI.Xaml.Controls.Grid { Name = "Content" };
        readonly CloseButton _CloseIcon = new CloseButton { Name = "CloseIcon" };
        readonly global::Windows.UI.Xaml.DispatcherTimer _Timer = new global::Windows.UI.Xaml.DispatcherTimer();
        AdvertisementControlBase _View;
        Advertisement _Ad;
        bool _IsAutoRefreshEnabled;

        // Constructors
        public AdControl()
        {
            this.AutoRefreshIntervalInSeconds = 30;
            this._Root.Children.Add(this._CloseIcon);
            this.Content = this._Root;
            this._CloseIcon.Tapped += (sender, e) => { e.Handled = true; this.Close(); };
            this.Tapped += this.OnAdTapped;
            this._Timer.Tick += (sender, e) => this.Refresh();
            this.Loaded += (sender, e) => this.Refresh();
            this.Unloaded += (sender, e) => this._Timer.Stop();
        }
        /// <summary>
        /// This constructor is the one IAdControlFactory.CreateAdControl declares, with parameters
        /// matching AdUnitId, MobileAdUnitId and IsAutoRefreshEnabled.
        /// </summary>
        public AdControl(string adUnitId, string mobileadUnitId, bool isAutoRefreshEnabled) : this()
        {
            this.AdUnitId = adUnitId;
            this.MobileAdUnitId = mobileadUnitId;
            this.IsAutoRefreshEnabled = isAutoRefreshEnabled;
        }
        // Methods
        public string AdUnitId { get; set; }
        public int AutoRefreshIntervalInSeconds { get; set; }
        /// <summary>
        /// Typed as XAML Visibility, so Visible and Collapsed are the only possible values.
        /// </summary>
        public global::Windows.UI.Xaml.Visibility CloseIconVisibility { get { return this._CloseIcon.Visibility; } set { this._CloseIcon.Visibility = value; } }
        public bool IsAutoCollapseEnabled { get; set; }
        public bool IsAutoRefreshEnabled { get { return this._IsAutoRefreshEnabled; } set { this._IsAutoRefreshEnabled = value; if (!value) this._Timer.Stop(); } }
        public bool IsSuspended { get; private set; }
        public string MobileAdUnitId { get; set; }
        public event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdClicked;
        public event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdClosed;
        public event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdImageOver;
        public event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdRefreshed;
        public event global::System.EventHandler<global::Windows.UI.Xaml.RoutedEventArgs> AdVideoCompleted;
        public event global::System.EventHandler<global::SeldaLor.Advertising.AdErrorEventArgs> ErrorOccurred;
        /// <summary>
        /// Takes whole ints, separate from the double Width and Height the control also inherits
        /// from FrameworkElement.
        /// </summary>
        public void ChangeWidthAndHeight(int width, int height) { this.Width = width; this.Height = height; }
        public void Resume() { this.IsSuspended = false; this.Refresh(); }
        public void Suspend() { this.IsSuspended = true; this._Timer.Stop(); }

        /// <summary>The unit for this device: the mobile unit on a phone, when one is given.</summary>
        string UnitId { get { return global::SeldaLor.Tools.Utility.IsMobile() && !string.IsNullOrEmpty(this.MobileAdUnitId) ? this.MobileAdUnitId : this.AdUnitId; } }

        /// <summary>
        /// Fetches the unit's next ad through AdManager and shows it; an error (an unknown unit, or a
        /// stopped one) is reported by ErrorOccurred and leaves the shown ad as it is.
        /// </summary>
        public async void Refresh()
        {
            string unitId = this.UnitId;
            if (this.IsSuspended || string.IsNullOrEmpty(unitId))
                return;
            this._Timer.Stop();
            var manager = AdManager.Manager;
            if (!manager.AdUnitExist(unitId))
                manager.Add(new AdUnit(unitId));
            var pair = await manager.GetAdvertisementAsync(unitId);
            if (pair.Value != null)
            {
                this.ErrorOccurred?.Invoke(this, new AdErrorEventArgs(pair.Value));
                if (this.IsAutoCollapseEnabled)
                    this.Visibility = global::Windows.UI.Xaml.Visibility.Collapsed;
            }
            else if (pair.Key != null && !this.IsSuspended)
            {
                this.Show(pair.Key, unitId);
            }
            if (this.IsAutoRefreshEnabled && !this.IsSuspended)
            {
                this._Timer.Interval = global::System.TimeSpan.FromSeconds(this.AutoRefreshIntervalInSeconds);
                this._Timer.Start();
            }
        }

        void Show(Advertisement ad, string unitId)
        {
            if (this._View != null)
                this._Root.Children.Remove(this._View);
            this._Ad = ad;
            if (ad.ResourceType == (int)AdWay.Video)
            {
                var video = new AdVideo { Name = "first", videotime = ad.VideoTime };
                video.VideoCompleted += (sender, e) => this.AdVideoCompleted?.Invoke(this, new global::Windows.UI.Xaml.RoutedEventArgs { OriginalSource = video });
                video.VideoTapped += (sender, e) => { e.Handled = true; this.Click(video, e); };
                video.Source = ad.Source;
                this._View = video;
            }
            else
            {
                var image = new AdImage { Name = "first" };
                image.ImageOver += (sender, e) => this.AdImageOver?.Invoke(this, new global::Windows.UI.Xaml.RoutedEventArgs { OriginalSource = image });
                image.Source = ad.Source;
                image.OpenScene = true;
                this._View = image;
            }
            this._Root.Children.Insert(0, this._View);
            this.Visibility = global::Windows.UI.Xaml.Visibility.Visible;
            ad.Display(unitId);
            ExitAdUrl.SaveUrl(ad);
            this.AdRefreshed?.Invoke(this, new global::Windows.UI.Xaml.RoutedEventArgs { OriginalSource = this });
        }

        void OnAdTapped(object sender, global::Windows.UI.Xaml.Input.TappedRoutedEventArgs e) { this.Click(this, e); }

        /// <summary>The ad reports the click and opens its link (Advertisement.Click); a tap beside the picture does nothing.</summary>
        void Click(object sender, global::Windows.UI.Xaml.Input.TappedRoutedEventArgs e)
        {
            if (this._Ad == null || !(e.OriginalSource is global::Windows.UI.Xaml.Controls.Image || sender is AdVideo))
                return;
            this._Ad.Click(this.UnitId, sender, e);
            this.AdClicked?.Invoke(this, new global::Windows.UI.Xaml.RoutedEventArgs { OriginalSource = e.OriginalSource });
        }

        void Close()
        {
            this._Timer.Stop();
            if (this._View != null)
                this._Root.Children.Remove(this._View);
            this._View = null;
            this._Ad = null;
            this.Visibility = global::Windows.UI.Xaml.Visibility.Collapsed;
            this.AdClosed?.Invoke(this, new global::Windows.UI.Xaml.RoutedEventArgs { OriginalSource = this._CloseIcon });
        }

        public override string ToString() { return "AdControl[AdUnitId=" + this.AdUnitId + ",MobileAdUnitId=" + this.MobileAdUnitId + ",IsSuspended=" + this.IsSuspended + "]"; }
        // Explicit interface implementation
        string global::Windows.Foundation.IStringable.ToString() { return this.ToString(); }
    }
}
#pragma warning restore 0108 // new keyword hiding
