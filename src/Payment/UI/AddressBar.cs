/*
 * The bar above the store's web page: it shows the address being loaded and whether loading is
 * under way, and offers a close button and a send-message button whose presses the store handles.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Payment.UI
{
    internal sealed class AddressBar : UserControl
    {
        private readonly TextBlock _Address = new TextBlock();
        private readonly ProgressRing _Loading = new ProgressRing();
        private readonly Button _CloseButton = new Button();
        private readonly Button _SendMessageButton = new Button();

        internal AddressBar()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(this._CloseButton);
            panel.Children.Add(this._Loading);
            panel.Children.Add(this._Address);
            panel.Children.Add(this._SendMessageButton);
            this.Content = panel;
            this._CloseButton.Click += (sender, e) => this.Closed?.Invoke(this, e);
            this._SendMessageButton.Click += (sender, e) => this.SendMessage?.Invoke(this, e);
        }

        internal event EventHandler<object> Closed;

        internal event EventHandler<object> SendMessage;

        internal Visibility SendMessageButtonVisibility
        {
            get { return this._SendMessageButton.Visibility; }
            set { this._SendMessageButton.Visibility = value; }
        }

        internal void Navigating(Uri uri)
        {
            this._Address.Text = (uri == null) ? String.Empty : uri.ToString();
            this._Loading.IsActive = true;
        }

        internal void NavigationCompleted()
        {
            this._Loading.IsActive = false;
        }
    }
}
