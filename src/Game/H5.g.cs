// The part the XAML compiler writes for H5.xaml: a field for each x:Name, InitializeComponent that loads
// the .xaml, and Connect, which the loader calls for each named or handled element in document order.
namespace SeldaLor.Game
{
    partial class H5 : global::Windows.UI.Xaml.Markup.IComponentConnector, global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        private global::Windows.UI.Xaml.Controls.Grid grid;
        private global::Windows.UI.Xaml.Controls.WebView webview;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///Game/H5.xaml"));
        }

        public void Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.grid = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 2:
                    this.webview = (global::Windows.UI.Xaml.Controls.WebView)target;
                    ((global::Windows.UI.Xaml.Controls.WebView)target).ScriptNotify += this.webview_ScriptNotify;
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
