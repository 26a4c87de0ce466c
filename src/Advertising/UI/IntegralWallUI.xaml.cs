/*
 * User control that shows the offer wall in a web view, with a busy bar until a navigation
 * completes. It either sits inside a page or, after LoadCommand with a container and then Show, is
 * added to that container above its other content. While loaded it listens to the root frame's
 * Navigating event and the system back button. If the command allows back handling, a back press
 * runs Close, which detaches the control, raises the manager's closed event, blanks the web view
 * and raises Closed with a cancel flag. The final value of that flag decides whether the back
 * press is consumed.
 */
using System;
using System.ComponentModel;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.Advertising.UI {
    sealed partial class IntegralWallUI : UserControl {
        internal event EventHandler<CancelEventArgs> Closed;

        public IntegralWallUI() {
            InitializeComponent();

            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
            integralWallBrowser.NavigationCompleted += OnNavigationCompleted;
            integralWallBrowser.ScriptNotify += OnScriptNotify;
        }

        void OnLoaded(object sender, RoutedEventArgs e) {
            RegisterNavigationEvent();
        }

        void OnUnloaded(object sender, RoutedEventArgs e) {
            UnregisterNavigationEvent();
        }

        private void RegisterNavigationEvent() {
            if (Windows.UI.Xaml.Window.Current != null) {
                Frame rootFrame = Windows.UI.Xaml.Window.Current.Content as Frame;
                if (rootFrame != null) {
                    rootFrame.Navigating += OnNavigating;
                }
            }

            SystemNavigationManager systemNavigationManager = SystemNavigationManager.GetForCurrentView();
            systemNavigationManager.BackRequested += OnBackRequested;
        }

        private void UnregisterNavigationEvent() {
            if (Windows.UI.Xaml.Window.Current != null) {
                Frame rootFrame = Windows.UI.Xaml.Window.Current.Content as Frame;
                if (rootFrame != null) {
                    rootFrame.Navigating -= OnNavigating;
                }
            }

            SystemNavigationManager systemNavigationManager = SystemNavigationManager.GetForCurrentView();
            systemNavigationManager.BackRequested -= OnBackRequested;
        }

        internal bool Show(Uri uri) {
            if (_PopupContainer != null) {
                // Spanning 32766 rows and columns and using the same z-index lets the control
                // cover a grid container and draw above its other children.
                Grid.SetRowSpan(this, 32766);
                Grid.SetColumnSpan(this, 32766);
                Canvas.SetZIndex(this, 32766);

                // Passing false here and true in Close selects adding versus removing. If the add
                // fails, the container is dropped, so a later Show returns false until LoadCommand
                // sets one again.
                if (Utilities.VisualTreeExtensions.AddOrRemoveChild(_PopupContainer, this, false)) {
                    Navigate(uri);
                    return true;
                }

                _PopupContainer = null;
                return false;
            }

            return false;
        }

        internal void LoadCommand(INavigationCommand command, bool withContainer) {
            if (withContainer) {
                if (command.ParentContainer == null) {
                    _PopupContainer = Utilities.VisualTreeExtensions.GetRoot();
                }
                else {
                    _PopupContainer = command.ParentContainer;
                }
            }

            _HandleBackRequest = command.CanHandleBackRequest;
        }

        internal void Close(CancelEventArgs e) {
            // Unsubscribing first means no further back events reach a control that is already
            // closing.
            UnregisterNavigationEvent();

            if (_PopupContainer != null) {
                Utilities.VisualTreeExtensions.AddOrRemoveChild(_PopupContainer, this, true);
                _PopupContainer = null;
                // Setting Cancel to true tells the back handlers that closing the popup used up
                // the back action.
                e.Cancel = true;
            }

            AdvertisingManager2.FireIntegralWallClosedEvent();
            integralWallBrowser.NavigationCompleted -= OnNavigationCompleted;
            integralWallBrowser.ScriptNotify -= OnScriptNotify;
            integralWallBrowser.Navigate(new Uri("about:blank"));

            if (Closed != null)
                Closed(this, e);
        }

        internal void Navigate(Uri uri) {
            try {
                integralWallBrowser.Navigate(uri);
            }
            catch { }
        }

        private void OnNavigationCompleted(Windows.UI.Xaml.Controls.WebView sender, WebViewNavigationCompletedEventArgs args) {
            progressBar.IsIndeterminate = false;
            progressBar.Visibility = Visibility.Collapsed;
        }

        private void OnScriptNotify(object sender, NotifyEventArgs e) {
        }

        private void OnNavigating(object sender, NavigatingCancelEventArgs e) {
            if (!_HandleBackRequest)
                return;

            if (e.NavigationMode == NavigationMode.Back) {
                // When the root content is a Frame, the current page decides the flag. On
                // IntegralWallPage it starts true, and the page's Closed handler flips it to
                // false so the back navigation proceeds. Elsewhere it starts false, and Close sets
                // it true if it removed a popup, which then cancels the frame's back navigation.
                CancelEventArgs arg = new CancelEventArgs(true);

                Frame rootFrame = Windows.UI.Xaml.Window.Current.Content as Frame;
                if (rootFrame != null) {
                    if (rootFrame.CurrentSourcePageType.FullName == typeof(IntegralWallPage).FullName)
                        arg = new CancelEventArgs(true);
                    else
                        arg = new CancelEventArgs();
                }

                Close(arg);
                e.Cancel = arg.Cancel;
            }
        }

        private void OnBackRequested(object sender, BackRequestedEventArgs args) {
            if (!_HandleBackRequest)
                return;

            if (!args.Handled) {
                CancelEventArgs arg = new CancelEventArgs();
                Close(arg);
                // The back press counts as handled only if Close or a Closed handler left Cancel
                // true, for example after removing a popup or after the host page went back.
                args.Handled = arg.Cancel;
            }
        }

        private bool _HandleBackRequest;
        private object _PopupContainer;
        private Windows.Graphics.Display.DisplayOrientations _LastDisplayOrientations;
    }
}
