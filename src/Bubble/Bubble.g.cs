// The part the XAML compiler writes for Bubble.xaml: a field for each x:Name, InitializeComponent that loads
// the .xaml, and Connect, which the loader calls for each named or handled element in document order.
namespace SeldaLor.Bubble
{
    partial class Bubble : global::Windows.UI.Xaml.Controls.UserControl, global::Windows.UI.Xaml.Markup.IComponentConnector, global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        private global::Windows.UI.Xaml.Controls.Canvas _Root;
        private global::Windows.UI.Xaml.Controls.Button _Btn;
        private global::Windows.UI.Xaml.Controls.Image _BtnImg;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///Bubble/Bubble.xaml"));
        }

        public void Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this._Root = (global::Windows.UI.Xaml.Controls.Canvas)target;
                    break;
                case 2:
                    this._Btn = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 3:
                    this._BtnImg = (global::Windows.UI.Xaml.Controls.Image)target;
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
