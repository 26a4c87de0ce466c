/*
 * Hosts the bubble's WebView as an overlay on the app's root visual and tracks whether it is
 * showing through _PopupContainer. Show attaches the control, loads the page and raises the opened
 * callback. Each navigation registers a bridge so script can ask to close. Close raises the closed
 * callback, detaches the control and clears the container, so the next Show can attach again.
 */
using SeldaLor.Service;
using SeldaLor.Utilities;
using System;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Bubble
{
    /// <summary>
    /// BubbleContent 本身贴在合适的UI组件上
    /// 其他组件这样做: _popupContainer = this.GetRoot(); 
    /// 但在BubbleContent中这样会导致问题: 当使用气泡中使用感应区时, this.GetRoot会使用到一个Canvas,但这个Canvas由于没有大小,会阻止默认的click事件传递
    /// 因此应特殊对待这个气泡.
    /// </summary>
    internal sealed partial class BubbleContent : UserControl
    {
        private object _PopupContainer;

        internal void Show(BubbleLayout command, EventHandler<bool> openAct, EventHandler<bool> closeAct)
        {
            // A non-null container means the bubble is already showing, so repeated calls do
            // nothing.
            if (this._PopupContainer != null)
            {
                return;
            }
            _bubbleOpened = openAct;
            _bubbleClosed = closeAct;

            this._RootGrid.MaxHeight = command.MaxHeight;
            this._RootGrid.MaxWidth = command.MaxWidth;

            // A high z-index and large row and column spans place the overlay above and across the
            // root's content.
            Canvas.SetZIndex(this, 32766);
            Grid.SetRowSpan(this, 32766);
            Grid.SetColumnSpan(this, 32766);

            if (this._PopupContainer == null)
            {
                this._PopupContainer = VisualTreeExtensions.GetRoot();
            }

            if (this._PopupContainer.AddOrRemoveChild(this, false))
            {
                // If setup failed, the bubble closes at once: the closed callback fires right
                // after attaching and the opened callback never does.
                if (!ApplicationManager2.SetupCompletedSuccessfully)//初始化失败
                {
                    Close(true);
                    return;
                }

                if (string.IsNullOrEmpty(command.Url))
                {
                    // A missing url falls back to the bubble address formatted with the app token.
                    // The result is written back into the shared layout, so later shows reuse it.
                    command.Url = String.Format(UrlInvariant.BubbleUrl, ApplicationManager2.Token);
                }
                this._WebView.Navigate(new Uri(command.Url));

                this._bubbleOpened?.Invoke(null, true);
            }
            else
            {
                // Not added: a later show tries again.
                this._PopupContainer = null;
            }
        }

        /// <summary>
        /// 绑定webview的基本事件
        /// </summary>
        internal BubbleContent()
        {
            this.InitializeComponent();

            this._WebView.NavigationStarting += _WebView_NavigationStarting;
            this._WebView.NavigationCompleted += _WebView_NavigationCompleted;//页面加载完成,出错时关闭
        }

        /// <summary>
        /// 出错时关闭
        /// </summary>
        private void _WebView_NavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            if (args.IsSuccess == false)
            {
                // A failed load passes false to the closed callback, while user and script closes
                // pass true.
                Close(false);
            }
        }

        private void _WebView_NavigationStarting(WebView sender, WebViewNavigationStartingEventArgs args)
        {
            BubbleBridge.CloseAction += OnCloseAction;
            // Registered under the name "external" at the start of each navigation, before the
            // page's script runs.
            this._WebView.AddWebAllowedObject("external", new BubbleBridge());
        }

        private void OnCloseAction(object sender, EventArgs e)
        {
            BubbleBridge.CloseAction -= OnCloseAction;
            Close(true);
        }

        private void _CloseBtn_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            Close(true);
        }

        private EventHandler<bool> _bubbleOpened;
        private EventHandler<bool> _bubbleClosed;
        private void Close(bool value = true)
        {
            BubbleBridge.CloseAction -= OnCloseAction;
            if (this._PopupContainer != null)
            {
                _bubbleClosed?.Invoke(null, value);
                this._PopupContainer.AddOrRemoveChild(this, true);
                this._PopupContainer = null;
            }
        }
    }
}
