/*
 * Page that hosts the offer-wall control inside a frame. On a new navigation it takes a
 * SecurityNavigation parameter, applies its command without a popup container and loads its Uri;
 * when the control closes, the page tries to go back in the frame.
 */
using System;
using System.ComponentModel;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.Advertising.UI {
    sealed partial class IntegralWallPage : Page {
        public IntegralWallPage() {
            InitializeComponent();

            _IntegralWallUI.Closed += OnClosed;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e) {
            SecurityNavigation parameter = e.Parameter as SecurityNavigation;
            // A new navigation must carry a SecurityNavigation, while back or forward navigations
            // may arrive without one and are left alone.
            if (e.NavigationMode == NavigationMode.New && parameter == null)
                throw new Exception();

            if (parameter != null) {
                Uri uri = parameter.Parameter as Uri;
                if (uri == null)
                    return;

                // Security Navigation
                _IntegralWallUI.LoadCommand(parameter.Command, false);
                _IntegralWallUI.Navigate(uri);
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e) {
            // If we are navigating back from IntegralWall, we need stop IntegralWall web browser from running.
            if (e.NavigationMode == NavigationMode.Back)
                _IntegralWallUI.Navigate(new Uri("about:blank"));
        }

        private bool GoBack() {
            if (Windows.UI.Xaml.Window.Current == null)
                return false;

            if (Frame == null)
                return false;

            if (Frame.CanGoBack) {
                Frame.GoBack();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Close arrives with Cancel true when the frame's own back navigation is under way, so the
        /// flag is reset to false to let that navigation continue; otherwise the page goes back
        /// itself, and Cancel reports whether it did.
        /// </summary>
        private void OnClosed(object sender, CancelEventArgs args) {
            if (!args.Cancel) {
                args.Cancel = GoBack();
            }
            else
                args.Cancel = false;
        }
    }
}
