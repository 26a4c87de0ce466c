// The part the XAML compiler writes for IntegralWallUI.xaml: a field for each x:Name, InitializeComponent that loads
// the .xaml, and Connect, which the loader calls for each named or handled element in document order.
namespace SeldaLor.Advertising.UI
{
    partial class IntegralWallUI : global::Windows.UI.Xaml.Markup.IComponentConnector, global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Controls.WebView integralWallBrowser;
        private global::Windows.UI.Xaml.Controls.ProgressBar progressBar;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///Advertising/UI/IntegralWallUI.xaml"));
        }

        public void Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 2:
                    this.integralWallBrowser = (global::Windows.UI.Xaml.Controls.WebView)target;
                    break;
                case 3:
                    this.progressBar = (global::Windows.UI.Xaml.Controls.ProgressBar)target;
                    break;
            }
            this._contentLoaded = true;
        }

        public global::Windows.UI.Xaml.Markup.IComponentConnector GetBindingConnector(int connectionId, object target)
        {
            return null;
        }
    }
}
