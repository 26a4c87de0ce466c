/*
 * Hosts the store control in a page: a new navigation must carry a SecurityNavigation whose
 * Parameter is a Uri, and the page then loads the command into the control before sending it to
 * that address. Going back from the page blanks the control, and the control's Closed event
 * becomes a back navigation of the frame.
 */
using System;
using Windows.Foundation; 
using Windows.UI.Xaml; 
using Windows.Services.Store; 
using Windows.UI.Notifications; 
using Windows.UI.Xaml.Controls;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.WindowsRuntime; 
using Windows.ApplicationModel; 
using Windows.ApplicationModel.Core; 
using Windows.Foundation.Collections; 
using Windows.Storage; 
using Windows.UI.Xaml.Data; 
using Windows.UI.Xaml.Input; 
using Windows.UI.Xaml.Media; 
using Windows.UI.Xaml.Media.Animation; 
using Windows.UI.Xaml.Navigation;
namespace SeldaLor.Payment.UI
{
	[EditorBrowsable(EditorBrowsableState.Never)]
    partial class StorePage : Page
    {
        
        public StorePage()
        {
            this.InitializeComponent();
            _StoreUI.Closed += OnClosed;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            var sn = e.Parameter as SecurityNavigation;
            // Only a fresh navigation loads content, and other modes leave the control as it is.
            if (e.NavigationMode == NavigationMode.New)
            {
                if (sn == null)
                {
                    throw new Exception();
                }
                if (sn != null)
                {
                    Uri loadUri = sn.Parameter as Uri;
                    if (loadUri == null)
                    {
                        return;
                    }
                    _StoreUI.LoadCommand(sn.Command, sn.Command.H5);
                    _StoreUI.Navigate(loadUri);
                }
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // 将页面导航到空白界面
            if (e.NavigationMode == NavigationMode.Back)
            {
                _StoreUI.Navigate(new Uri("about:blank"));
            }
        }

        /// <summary>
        /// Returns true only when a current window and frame exist and the frame had a page to go
        /// back to.
        /// </summary>
        private bool GoBack()
        {
            if (Window.Current == null)
            {
                return false;
            }
            if (base.Frame == null)
            {
                return false;
            }
            if (base.Frame.CanGoBack)
            {
                base.Frame.GoBack();
                return true;
            }
            return false;
        }

        private void OnClosed(object sender, CancelEventArgs e)
        {
            // Unsubscribing first means this handler runs at most once for this page instance.
            this._StoreUI.Closed -= OnClosed;
            // An already cancelled close is let through by clearing Cancel; otherwise the close is
            // cancelled only when going back succeeded, so a failed back lets the control close.
            if (e.Cancel)
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = this.GoBack();
            }
        }
    }
}
