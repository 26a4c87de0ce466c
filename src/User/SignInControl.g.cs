// The part the XAML compiler writes for SignInControl.xaml: a field for each x:Name, InitializeComponent that loads
// the .xaml, and Connect, which the loader calls for each named or handled element in document order.
namespace SeldaLor.User
{
    partial class SignInControl : global::Windows.UI.Xaml.Markup.IComponentConnector, global::Windows.UI.Xaml.Markup.IComponentConnector2
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Controls.Border BackgroundLayer;
        private global::Windows.UI.Xaml.Controls.Grid SignInPanel;
        private global::Windows.UI.Xaml.Controls.Grid SignInLogoContainer;
        private global::Windows.UI.Xaml.Controls.Border SignInErrorInfo;
        private global::Windows.UI.Xaml.Controls.TextBlock txtSignInError;
        private global::Windows.UI.Xaml.Controls.Grid SignInInputContainer;
        private global::Windows.UI.Xaml.Controls.TextBox txtAccount;
        private global::Windows.UI.Xaml.Controls.TextBox txtPassword;
        private global::Windows.UI.Xaml.Controls.TextBlock btnForgotPassword;
        private global::Windows.UI.Xaml.Controls.Button btnSignIn;
        private global::Windows.UI.Xaml.Controls.Button btnNormalSignUp;
        private global::Windows.UI.Xaml.Controls.Grid GridOtherSignIn;
        private global::Windows.UI.Xaml.Shapes.Path btnPhoneSignUp;
        private global::Windows.UI.Xaml.Controls.Image btnZhiSignUp;
        private global::Windows.UI.Xaml.Controls.Button btnTouristSignIn;
        private global::Windows.UI.Xaml.Controls.Grid SwitchPanel;
        private global::Windows.UI.Xaml.Controls.Grid SwitchLogoContainer;
        private global::Windows.UI.Xaml.Controls.Border SwitchErrorInfo;
        private global::Windows.UI.Xaml.Controls.TextBlock txtSwitchError;
        private global::Windows.UI.Xaml.Controls.Grid SwitchInputContainer;
        private global::Windows.UI.Xaml.Controls.ComboBox comboBox;
        private global::Windows.UI.Xaml.Controls.HyperlinkButton btnAccountMange;
        private global::Windows.UI.Xaml.Controls.Border NotBindPhoneInfo;
        private global::Windows.UI.Xaml.Documents.Hyperlink btnBindPhone;
        private global::Windows.UI.Xaml.Controls.Border NoPasswordInfo;
        private global::Windows.UI.Xaml.Documents.Hyperlink btnSetPassword;
        private global::Windows.UI.Xaml.Controls.Button btnSignInContinue;
        private global::Windows.UI.Xaml.Controls.Button btnSwitch;
        private global::Windows.UI.Xaml.Controls.Grid PhoneSignUpPanel;
        private global::Windows.UI.Xaml.Controls.Grid PhoneSignUpLogoContainer;
        private global::Windows.UI.Xaml.Controls.Button btnPhoneGoBack;
        private global::Windows.UI.Xaml.Controls.Border PhoneSignUpErrorInfo;
        private global::Windows.UI.Xaml.Controls.TextBlock txtPhoneSignUpError;
        private global::Windows.UI.Xaml.Controls.Grid PhoneSignUpInputContainer;
        private global::Windows.UI.Xaml.Shapes.Path pathPhone;
        private global::Windows.UI.Xaml.Shapes.Path pathEmail;
        private global::Windows.UI.Xaml.Controls.TextBox txtBindNumber;
        private global::Windows.UI.Xaml.Controls.TextBox txtCode;
        private global::Windows.UI.Xaml.Controls.Button btnGetCode;
        private global::Windows.UI.Xaml.Controls.Button btnPhoneSignUpAndSignIn;
        private global::Windows.UI.Xaml.Documents.Hyperlink btnPhoneUserAgreement;
        private global::Windows.UI.Xaml.Controls.Grid NormalSignUpPanel;
        private global::Windows.UI.Xaml.Controls.Grid NormalSignUpLogoContainer;
        private global::Windows.UI.Xaml.Controls.Button btnNormalGoBack;
        private global::Windows.UI.Xaml.Controls.Border NormalSignUpErrorInfo;
        private global::Windows.UI.Xaml.Controls.TextBlock txtNormalSignUpError;
        private global::Windows.UI.Xaml.Controls.Grid NormalSignUpInputContainer;
        private global::Windows.UI.Xaml.Controls.TextBox txtNormalAccount;
        private global::Windows.UI.Xaml.Controls.TextBox txtNormalPassword;
        private global::Windows.UI.Xaml.Controls.Button btnNormalSignUpAndSignIn;
        private global::Windows.UI.Xaml.Documents.Hyperlink btnNormalUserAgreement;
        private global::Windows.UI.Xaml.Controls.Grid PriviniaSigninPanel;
        private global::Windows.UI.Xaml.Controls.Button CloseWebViewButton;
        private global::Windows.UI.Xaml.Controls.WebView WebView;
        private global::Windows.UI.Xaml.Controls.Grid TouristSignInPanel;
        private global::Windows.UI.Xaml.Controls.Grid TouristSignInLogoContainer;
        private global::Windows.UI.Xaml.Controls.Button btnTouristSignInGoBack;
        private global::Windows.UI.Xaml.Controls.Grid TouristSignInInputContainer;
        private global::Windows.UI.Xaml.Controls.TextBlock tblTouristAccount;
        private global::Windows.UI.Xaml.Controls.TextBlock tblTouristPassword;
        private global::Windows.UI.Xaml.Controls.Button btnTouristSignUp;
        private global::Windows.UI.Xaml.Controls.Button btnGoBack;
        private global::Windows.UI.Xaml.Controls.Grid TouristSignInTipPanel;
        private global::Windows.UI.Xaml.Controls.Grid TouristSignInTipLogoContainer;
        private global::Windows.UI.Xaml.Controls.Grid TouristSignInTipInputContainer;
        private global::Windows.UI.Xaml.Controls.Button btnTouristSave;
        private global::Windows.UI.Xaml.Controls.Button btnTouristNotSave;
        private global::Windows.UI.Xaml.Controls.Grid LoadingPanel;
        private global::Windows.UI.Xaml.Controls.ProgressBar LoadingBar;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///User/SignInControl.xaml"));
        }

        public void Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 2:
                    this.BackgroundLayer = (global::Windows.UI.Xaml.Controls.Border)target;
                    break;
                case 3:
                    this.SignInPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 4:
                    this.SignInLogoContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 5:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.OnCloseClick;
                    break;
                case 6:
                    this.SignInErrorInfo = (global::Windows.UI.Xaml.Controls.Border)target;
                    break;
                case 7:
                    this.txtSignInError = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                    break;
                case 8:
                    this.SignInInputContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 9:
                    this.txtAccount = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    break;
                case 10:
                    this.txtPassword = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    break;
                case 11:
                    this.btnForgotPassword = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                    break;
                case 12:
                    this.btnSignIn = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 13:
                    this.btnNormalSignUp = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 14:
                    this.GridOtherSignIn = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 15:
                    this.btnPhoneSignUp = (global::Windows.UI.Xaml.Shapes.Path)target;
                    ((global::Windows.UI.Xaml.Shapes.Path)target).Tapped += this.btnPhoneSignUp_Tapped;
                    break;
                case 16:
                    this.btnZhiSignUp = (global::Windows.UI.Xaml.Controls.Image)target;
                    ((global::Windows.UI.Xaml.Controls.Image)target).Tapped += this.btnZhiSignUp_Tapped;
                    break;
                case 17:
                    this.btnTouristSignIn = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.btnTouristSignIn_Click;
                    break;
                case 18:
                    this.SwitchPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 19:
                    this.SwitchLogoContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 20:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.OnCloseClick;
                    break;
                case 21:
                    this.SwitchErrorInfo = (global::Windows.UI.Xaml.Controls.Border)target;
                    break;
                case 22:
                    this.txtSwitchError = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                    break;
                case 23:
                    this.SwitchInputContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 24:
                    this.comboBox = (global::Windows.UI.Xaml.Controls.ComboBox)target;
                    break;
                case 25:
                    this.btnAccountMange = (global::Windows.UI.Xaml.Controls.HyperlinkButton)target;
                    break;
                case 26:
                    ((global::Windows.UI.Xaml.Controls.TextBlock)target).Tapped += this.OnForgotPasswordTapped;
                    break;
                case 27:
                    this.NotBindPhoneInfo = (global::Windows.UI.Xaml.Controls.Border)target;
                    break;
                case 28:
                    this.btnBindPhone = (global::Windows.UI.Xaml.Documents.Hyperlink)target;
                    break;
                case 29:
                    this.NoPasswordInfo = (global::Windows.UI.Xaml.Controls.Border)target;
                    break;
                case 30:
                    this.btnSetPassword = (global::Windows.UI.Xaml.Documents.Hyperlink)target;
                    break;
                case 31:
                    this.btnSignInContinue = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 32:
                    this.btnSwitch = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 33:
                    this.PhoneSignUpPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 34:
                    this.PhoneSignUpLogoContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 35:
                    this.btnPhoneGoBack = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 36:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.OnCloseClick;
                    break;
                case 37:
                    this.PhoneSignUpErrorInfo = (global::Windows.UI.Xaml.Controls.Border)target;
                    break;
                case 38:
                    this.txtPhoneSignUpError = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                    break;
                case 39:
                    this.PhoneSignUpInputContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 40:
                    this.pathPhone = (global::Windows.UI.Xaml.Shapes.Path)target;
                    break;
                case 41:
                    this.pathEmail = (global::Windows.UI.Xaml.Shapes.Path)target;
                    break;
                case 42:
                    this.txtBindNumber = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    break;
                case 43:
                    this.txtCode = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    break;
                case 44:
                    this.btnGetCode = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 45:
                    this.btnPhoneSignUpAndSignIn = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 46:
                    this.btnPhoneUserAgreement = (global::Windows.UI.Xaml.Documents.Hyperlink)target;
                    break;
                case 47:
                    this.NormalSignUpPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 48:
                    this.NormalSignUpLogoContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 49:
                    this.btnNormalGoBack = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 50:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.OnCloseClick;
                    break;
                case 51:
                    this.NormalSignUpErrorInfo = (global::Windows.UI.Xaml.Controls.Border)target;
                    break;
                case 52:
                    this.txtNormalSignUpError = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                    break;
                case 53:
                    this.NormalSignUpInputContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 54:
                    this.txtNormalAccount = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    break;
                case 55:
                    this.txtNormalPassword = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    break;
                case 56:
                    this.btnNormalSignUpAndSignIn = (global::Windows.UI.Xaml.Controls.Button)target;
                    break;
                case 57:
                    this.btnNormalUserAgreement = (global::Windows.UI.Xaml.Documents.Hyperlink)target;
                    break;
                case 58:
                    this.PriviniaSigninPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 59:
                    this.CloseWebViewButton = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.CloseWebViewButton_Click;
                    break;
                case 60:
                    this.WebView = (global::Windows.UI.Xaml.Controls.WebView)target;
                    ((global::Windows.UI.Xaml.Controls.WebView)target).ScriptNotify += this.WebView_ScriptNotify;
                    break;
                case 61:
                    this.TouristSignInPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 62:
                    this.TouristSignInLogoContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 63:
                    this.btnTouristSignInGoBack = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.btnTouristSignInGoBack_Click;
                    break;
                case 64:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.OnCloseClick;
                    break;
                case 65:
                    this.TouristSignInInputContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 66:
                    this.tblTouristAccount = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                    break;
                case 67:
                    this.tblTouristPassword = (global::Windows.UI.Xaml.Controls.TextBlock)target;
                    break;
                case 68:
                    this.btnTouristSignUp = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.btnTouristSignUp_Click;
                    break;
                case 69:
                    this.btnGoBack = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.btnTouristSignInGoBack_Click;
                    break;
                case 70:
                    this.TouristSignInTipPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 71:
                    this.TouristSignInTipLogoContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 72:
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.btnTouristSave_Click;
                    break;
                case 73:
                    this.TouristSignInTipInputContainer = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 74:
                    this.btnTouristSave = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.btnTouristSave_Click;
                    break;
                case 75:
                    this.btnTouristNotSave = (global::Windows.UI.Xaml.Controls.Button)target;
                    ((global::Windows.UI.Xaml.Controls.Button)target).Click += this.btnTouristNotSave_Click;
                    break;
                case 76:
                    this.LoadingPanel = (global::Windows.UI.Xaml.Controls.Grid)target;
                    break;
                case 77:
                    this.LoadingBar = (global::Windows.UI.Xaml.Controls.ProgressBar)target;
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
