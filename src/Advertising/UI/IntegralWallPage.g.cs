// The part the XAML compiler writes for IntegralWallPage.xaml: a field for each x:Name, InitializeComponent that loads
// the .xaml, and Connect, which the loader calls for each named or handled element in document order.
namespace SeldaLor.Advertising.UI
{
    partial class IntegralWallPage : global::Windows.UI.Xaml.Markup.IComponentConnector, global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        private global::Windows.UI.Xaml.Controls.Grid layoutRoot;
        private global::SeldaLor.Advertising.UI.IntegralWallUI _IntegralWallUI;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///Advertising/UI/IntegralWallPage.xaml"));
        }

        public void Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.layoutRoot = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 2:
                    this._IntegralWallUI = (global::SeldaLor.Advertising.UI.IntegralWallUI)target;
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
