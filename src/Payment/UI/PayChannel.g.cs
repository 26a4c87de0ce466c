// The part the XAML compiler writes for PayChannel.xaml: a field for each x:Name, InitializeComponent that loads
// the .xaml, and Connect, which the loader calls for each named or handled element in document order.
namespace SeldaLor.Payment.UI
{
    partial class PayChannel : global::Windows.UI.Xaml.Markup.IComponentConnector, global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Controls.Grid SignInPanel;
        private global::Windows.UI.Xaml.Controls.Button btnClose;
        private global::Windows.UI.Xaml.Controls.Grid LoadingPanel;
        private global::Windows.UI.Xaml.Controls.Grid SignInLogoContainer;
        private global::Windows.UI.Xaml.Controls.Button btn1;
        private global::Windows.UI.Xaml.Controls.Button btn2;
        private global::Windows.UI.Xaml.Controls.Grid grid3;
        private global::Windows.UI.Xaml.Controls.Grid grid4;
        private global::Windows.UI.Xaml.Controls.Grid grid5;
        private global::Windows.UI.Xaml.Controls.Grid grid6;
        private global::Windows.UI.Xaml.Controls.Grid grid7;
        private global::Windows.UI.Xaml.Controls.Grid grid8;
        private global::Windows.UI.Xaml.Controls.Grid grid9;
        private global::Windows.UI.Xaml.Controls.Grid grid10;
        private global::Windows.UI.Xaml.Controls.Grid grid11;
        private global::Windows.UI.Xaml.Controls.Grid grid12;
        private global::Windows.UI.Xaml.Controls.Button btn12;
        private global::Windows.UI.Xaml.Controls.Button btn11;
        private global::Windows.UI.Xaml.Controls.Button btn10;
        private global::Windows.UI.Xaml.Controls.Button btn9;
        private global::Windows.UI.Xaml.Controls.Button btn8;
        private global::Windows.UI.Xaml.Controls.Button btn7;
        private global::Windows.UI.Xaml.Controls.Button btn6;
        private global::Windows.UI.Xaml.Controls.Button btn5;
        private global::Windows.UI.Xaml.Controls.Button btn4;
        private global::Windows.UI.Xaml.Controls.Button btn3;
        private global::Windows.UI.Xaml.Documents.Run txtPayNum;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///Payment/UI/PayChannel.xaml"));
        }

        public void Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 2:
                    this.SignInPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 3:
                    this.btnClose = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.BtnClose_Click;
                    break;
                case 4:
                    this.LoadingPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 5:
                    this.SignInLogoContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 6:
                    this.btn1 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 7:
                    this.btn2 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 8:
                    this.grid3 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 9:
                    this.grid4 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 10:
                    this.grid5 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 11:
                    this.grid6 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 12:
                    this.grid7 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 13:
                    this.grid8 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 14:
                    this.grid9 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 15:
                    this.grid10 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 16:
                    this.grid11 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 17:
                    this.grid12 = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 18:
                    this.btn12 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 19:
                    this.btn11 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 20:
                    this.btn10 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 21:
                    this.btn9 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 22:
                    this.btn8 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 23:
                    this.btn7 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 24:
                    this.btn6 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 25:
                    this.btn5 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 26:
                    this.btn4 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 27:
                    this.btn3 = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.Button_Click;
                    break;
                case 28:
                    this.txtPayNum = (global::Windows.UI.Xaml.Documents.Run)target;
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
