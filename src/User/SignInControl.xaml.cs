/*
 * Several same-sized panels are stacked in one grid and only one is shown at a time. BeginSwitch
 * slides one panel in and another out, and PrepareUI picks the starting panel from the saved
 * account list. Button and key handlers read the text boxes, call AuthenticationService and cover
 * the panels with a loading overlay while waiting; they then either call Close, which removes the
 * control from its container and fires the stored callback, or write the failure into that panel's
 * error banner. LoadCommand has to run before Show, because Show adds the control only when
 * LoadCommand has set a container. A one-second DispatcherTimer drives the verification-code
 * countdown, and the suspend and resume handlers correct it by wall-clock time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using SeldaLor.Service;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using Windows.ApplicationModel.DataTransfer;
using Windows.ApplicationModel.Resources;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.User
{
    internal partial class SignInControl : UserControl
    {
        /// <summary>
        /// Stored by Show only after the control was really added. Close invokes it once, then
        /// clears it, so a later Close cannot fire it again.
        /// </summary>
        private EventHandler<AuthenticationAsyncResult2> _Callback;
        /// <summary>
        /// Set by PrepareUI from the current profile, and cleared by Close and by a successful
        /// SignOut.
        /// </summary>
        private string _CurrentUserId;
        /// <summary>
        /// UTC time stamped on suspend while a countdown runs; OnResuming subtracts it from the
        /// current time to count the seconds spent suspended.
        /// </summary>
        private DateTime _LastDateTime;
        /// <summary>
        /// IsEnabled on this timer also serves as the "countdown running" test in the suspend,
        /// resume and unload handlers.
        /// </summary>
        private DispatcherTimer _GetCodeTimer;
        /// <summary>
        /// Copied from the navigation command in LoadCommand. While it is false, both back handlers
        /// return at once and leave back navigation to the rest of the app.
        /// </summary>
        private bool _HandleBackRequest;
        /// <summary>
        /// Length in seconds of the code countdown. The tick handler shows GetCodeInterval minus
        /// the elapsed seconds, and the button stays disabled until the count reaches it.
        /// </summary>
        private const int GetCodeInterval = 60;
        /// <summary>
        /// Set by LoadCommand. Show and Close act only while it is non-null; Close clears it, and
        /// so does a Show that fails to add the control.
        /// </summary>
        private object _PopupContainer;
        /// <summary>
        /// Whole seconds counted since the last code was sent. GetCode resets it to 0 before
        /// starting the timer, and OnResuming adds suspended time to it.
        /// </summary>
        private int _ElapsedTime;
        /// <summary>
        /// True when the code panel was opened from the switch panel's bind link. Get Code and
        /// submit then call the bind-phone or bind-email services instead of phone sign-up, and the
        /// panel's back button returns to the switch panel. btnPhoneSignUp_Tapped sets it false
        /// again.
        /// </summary>
        private bool isGobackToSwitchPanel;
        /// <summary>
        /// Raw pixels of the tourist panel captured by GetTouristImg, with the two size fields
        /// below. SaveTouristImg encodes them and does nothing while this is still null.
        /// </summary>
        private Windows.Storage.Streams.IBuffer buffer;
        private uint imgHeight;
        private uint imgWidth;

        /// <summary>
        /// Handlers named in the XAML are attached by InitializeComponent; the constructor hooks up
        /// every other control event by code.
        /// </summary>
        public SignInControl()
        {
            _LastDateTime = DateTime.UtcNow;
            _GetCodeTimer = new DispatcherTimer();
            this.InitializeComponent();
            _LastDateTime = DateTime.UtcNow;
            _GetCodeTimer = new DispatcherTimer();
            // A one-second interval makes each tick count exactly one second of the countdown.
            _GetCodeTimer.Interval = TimeSpan.FromSeconds(1);
            _GetCodeTimer.Tick += OnGetCodeTick;
            this.KeyDown += OnKeyDown;
            this.PointerReleased += OnPointerReleased;
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
            btnPhoneSignUp.Tapped += OnPhoneSignUpClick;
            btnNormalSignUp.Tapped += OnNormalSignUpTapped;
            btnPhoneGoBack.Click += OnPhoneGoBackClick;
            btnNormalGoBack.Click += OnNormalGoBackClick;
            btnGetCode.Click += OnGetCodeClick;
            btnSwitch.Click += OnSwitchClick;
            btnSignInContinue.Click += OnSignInContinueClick;
            btnSignIn.Click += OnSignInClick;
            btnNormalSignUpAndSignIn.Click += OnNormalSignUpAndSignInClick;
            btnPhoneSignUpAndSignIn.Click += OnPhoneSignUpAndSignInClick;
            btnSetPassword.Click += OnSetPasswordClick;
            btnBindPhone.Click += OnBindPhoneClick;
            btnForgotPassword.Tapped += OnForgotPasswordTapped;
            btnPhoneUserAgreement.Click += OnUserAgreementClick;
            btnNormalUserAgreement.Click += OnUserAgreementClick;
            btnAccountMange.Tapped += OnAccountManageTapped;
        }

        /// <summary>
        /// Enter walks through each form. In an account box it moves to the matching password box
        /// when that is empty, and otherwise submits; in a password box or the code box it submits
        /// at once. For example, with account "abc" and an empty password, only txtPassword gets
        /// focus. Focus is moved to a button before submitting. The element is read once, so at
        /// most one of the independent checks below matches.
        /// </summary>
        private void OnKeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key != Windows.System.VirtualKey.Enter)
            {
                return;
            }
            // GetFocusedElement returns null when no element has focus; in that case Enter is
            // ignored.
            object focusedElement = FocusManager.GetFocusedElement();
            if (focusedElement == null)
            {
                return;
            }
            if (focusedElement.Equals(txtAccount))
            {
                if (!string.IsNullOrEmpty(txtAccount.Text))
                {
                    if (string.IsNullOrEmpty(txtPassword.Text))
                    {
                        txtPassword.Focus(FocusState.Programmatic);
                    }
                    else
                    {
                        btnSignIn.Focus(FocusState.Programmatic);
                        SignIn();
                    }
                }
            }
            if (focusedElement.Equals(txtPassword))
            {
                btnSignIn.Focus(FocusState.Programmatic);
                SignIn();
            }
            // Enter in the number box only moves focus to Get Code; it does not request a code.
            if (focusedElement.Equals(txtBindNumber))
            {
                if (!string.IsNullOrEmpty(txtBindNumber.Text))
                {
                    btnGetCode.Focus(FocusState.Programmatic);
                }
            }
            if (focusedElement.Equals(txtCode))
            {
                btnPhoneSignUpAndSignIn.Focus(FocusState.Programmatic);
                PhoneSignUp();
            }
            if (focusedElement.Equals(txtNormalAccount))
            {
                if (!string.IsNullOrEmpty(txtNormalAccount.Text))
                {
                    if (string.IsNullOrEmpty(txtNormalPassword.Text))
                    {
                        txtNormalPassword.Focus(FocusState.Programmatic);
                    }
                    else
                    {
                        btnNormalSignUp.Focus(FocusState.Programmatic);
                        NormalSignUp();
                    }
                }
            }
            if (focusedElement.Equals(txtNormalPassword))
            {
                btnNormalSignUp.Focus(FocusState.Programmatic);
                NormalSignUp();
            }
        }
        /// <summary>
        /// These web-page handlers each append a different action query to the original text of
        /// AuthenticationUri, for example "?action=tologin", and pass the result to
        /// NavigateToWebPage, which opens it outside the app.
        /// </summary>
        private void OnAccountManageTapped(object sender, TappedRoutedEventArgs e)
        {
            string url = AuthenticationManager2.AuthenticationUri.OriginalString + "?action=tologin";
            NavigateToWebPage(url);
        }
        private void OnSetPasswordClick(Hyperlink sender, HyperlinkClickEventArgs args)
        {
            string url = AuthenticationManager2.AuthenticationUri.OriginalString + "?action=setting";
            NavigateToWebPage(url);
        }
        /// <summary>
        /// The flag is set before the slide so that the code requests and submit on the code panel
        /// go to the bind services and its back button returns here.
        /// </summary>
        private void OnBindPhoneClick(Hyperlink sender, HyperlinkClickEventArgs args)
        {
            this.isGobackToSwitchPanel = true;
            BeginSwitch(PhoneSignUpPanel, SwitchPanel, false);
        }
        private void OnForgotPasswordTapped(object sender, TappedRoutedEventArgs e)
        {
            string url = AuthenticationManager2.AuthenticationUri.OriginalString + "?action=retrieve";
            NavigateToWebPage(url);
        }
        private void OnUserAgreementClick(Hyperlink sender, HyperlinkClickEventArgs args)
        {
            string url = AuthenticationManager2.AuthenticationUri.OriginalString + "?action=clause";
            NavigateToWebPage(url);
        }
        /// <summary>
        /// Moving focus to the control itself takes it away from any text box when the user
        /// releases a pointer on empty space.
        /// </summary>
        private void OnPointerReleased(object sender, PointerRoutedEventArgs e)
        {
            this.Focus(FocusState.Programmatic);
        }
        /// <summary>
        /// The app-wide, view-wide and frame subscriptions are made on Loaded and removed on
        /// Unloaded, so a control taken out of the tree stops getting these events. Navigating is
        /// hooked only when the window content is a Frame.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CoreApplication.Suspending += OnSuspending;
            CoreApplication.Resuming += OnResuming;
            if (Window.Current != null)
            {
                Frame rootFrame = Window.Current.Content as Frame;
                if (rootFrame != null)
                {
                    rootFrame.Navigating += OnNavigating;
                }
            }
            var systemNavigationManager = SystemNavigationManager.GetForCurrentView();
            systemNavigationManager.BackRequested += OnBackRequested;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CoreApplication.Suspending -= OnSuspending;
            CoreApplication.Resuming -= OnResuming;
            if (Window.Current != null)
            {
                Frame rootFrame = Window.Current.Content as Frame;
                if (rootFrame != null)
                {
                    rootFrame.Navigating -= OnNavigating;
                }
            }
            var systemNavigationManager = SystemNavigationManager.GetForCurrentView();
            systemNavigationManager.BackRequested -= OnBackRequested;
            // A running countdown is cancelled on unload and Get Code shows its label and is
            // enabled again, so the button is usable if the control is shown again.
            if (_GetCodeTimer.IsEnabled)
            {
                _LastDateTime = DateTime.UtcNow;
                _ElapsedTime = 0;
                _GetCodeTimer.Stop();
                btnGetCode.Content = this.pathEmail.Visibility == Visibility.Visible ? "Get Code" : "获取验证码";
                btnGetCode.IsEnabled = true;
            }
        }
        /// <summary>
        /// Returns false without showing anything unless LoadCommand set a container. Otherwise it
        /// refreshes the panels, stretches the control and raises its z-order, then adds it to the
        /// container; only a successful add stores the callback and returns true. On a failed add
        /// the container is cleared, so a following Close does nothing. Exceptions are reported
        /// through ExceptionHelper and give false. The login log is uploaded before each return.
        /// </summary>
        internal bool Show(EventHandler<AuthenticationAsyncResult2> callback)
        {
            Tools.Log.DebugLogin("SignInControl_Show");
            try
            {
                if (this._PopupContainer != null)
                {
                    Tools.Log.DebugLogin("this._PopupContainer != null");
                    PrepareUI();
                    // 32766 rows and columns make the control span every row and column of a Grid
                    // parent, and the z-index puts it above siblings. These attached values only
                    // take effect when the parent is a Grid or a Canvas.
                    Grid.SetRowSpan(this, Int16.MaxValue - 1);
                    Grid.SetColumnSpan(this, Int16.MaxValue - 1);
                    Canvas.SetZIndex(this, Int16.MaxValue - 1);
                    if (Utilities.VisualTreeExtensions.AddOrRemoveChild(this._PopupContainer, this, false))
                    {
                        this._Callback = callback;
                        Tools.Log.UploadLogin();
                        return true;
                    }
                    else
                    {
                        Tools.Log.DebugLogin("未打开登录窗口");
                        Tools.Log.UploadLogin();
                        this._PopupContainer = null;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.ExceptionHelper.ShowError("打开登录窗口异常", ex);
            }
            Tools.Log.UploadLogin();
            return false;
        }
        /// <summary>
        /// With withContainer false the container is left as it was, so Show still depends on an
        /// earlier call having set it. A null ParentContainer falls back to the root of the visual
        /// tree. Only an AuthenticationNavigationCommand2 can change the dimming layer's colour and
        /// visibility; other commands leave the XAML defaults.
        /// </summary>
        internal void LoadCommand(INavigationCommand command, bool withContainer)
        {
            if (withContainer)
            {
                if (command.ParentContainer == null)
                {
                    this._PopupContainer = Utilities.VisualTreeExtensions.GetRoot();
                }
                else
                {
                    this._PopupContainer = command.ParentContainer;
                }
            }
            this._HandleBackRequest = command.CanHandleBackRequest;
            AuthenticationNavigationCommand2 customizableCommand = command as AuthenticationNavigationCommand2;
            if (customizableCommand != null)
            {
                this.BackgroundLayer.Background = new SolidColorBrush(customizableCommand.BackgroundLayerColor);
                if (customizableCommand.IsBackgroundLayerVisible)
                {
                    this.BackgroundLayer.Visibility = Visibility.Visible;
                }
                else
                {
                    this.BackgroundLayer.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Removes the control first, then invokes the callback with
        /// AuthenticationManager2.DetectType() and a null second argument, so the handler runs with
        /// the overlay already gone. The whole body is skipped once the container is null, which
        /// makes repeated calls harmless. Every successful sign-in, sign-up and bind path ends
        /// here, as do HandleGoBack and both tourist finish buttons.
        /// </summary>
        internal void Close()
        {
            if (this._PopupContainer != null)
            {
                Utilities.VisualTreeExtensions.AddOrRemoveChild(this._PopupContainer, this, true);
                this._PopupContainer = null;
                if (this._Callback != null)
                {
                    this._Callback(null, new AuthenticationAsyncResult2(AuthenticationManager2.DetectType(), null));
                    this._Callback = null;
                }

                this._CurrentUserId = null;
            }
        }

        /// <summary>
        /// With at least one saved account, it shows the switch panel with the first account
        /// selected, hides the sign-in and both sign-up panels, and sets the bind and password
        /// hints from the profile. With no saved accounts it switches back to the sign-in panel
        /// only when the switch panel is currently visible, and otherwise leaves the panels as they
        /// are. Either way it records the profile id.
        /// </summary>
        private void PrepareUI()
        {
            if (AuthenticationManager2.UserList != null && AuthenticationManager2.UserList.Count > 0)
            {
                comboBox.ItemsSource = AuthenticationManager2.UserList;
                if (AuthenticationManager2.UserList != null && AuthenticationManager2.UserList.Count > 0)
                {
                    comboBox.SelectedIndex = 0;
                }
                SwitchPanel.Visibility = Visibility.Visible;
                (SwitchPanel.RenderTransform as CompositeTransform).TranslateX = 0;
                SignInPanel.Visibility = Visibility.Collapsed;
                PhoneSignUpPanel.Visibility = Visibility.Collapsed;
                NormalSignUpPanel.Visibility = Visibility.Collapsed;
                // The language is lower-cased before comparing, so "zh-CN" matches "zh-cn", while
                // "zh-TW" or "en-US" take the e-mail branch.
                if (Utilities.DeviceInfo.Info.UILanguage.ToLower().Equals("zh") || Utilities.DeviceInfo.Info.UILanguage.ToLower().Equals("zh-cn"))
                {
                    NotBindPhoneInfo.Visibility = AuthenticationManager2.UserProfile.BindPhone ? Visibility.Collapsed : Visibility.Visible;
                    NoPasswordInfo.Visibility = AuthenticationManager2.UserProfile.PasswordProtected ? Visibility.Collapsed : Visibility.Visible;
                }
                else
                {
                    NotBindPhoneInfo.Visibility = AuthenticationManager2.UserProfile.BindEmail ? Visibility.Collapsed : Visibility.Visible;
                    // Outside the two Chinese language tags, the set-password hint is always
                    // hidden and the bind hint follows BindEmail instead of BindPhone.
                    NoPasswordInfo.Visibility = Visibility.Collapsed;
                }
            }
            else if (SwitchPanel.Visibility == Visibility.Visible)
            {
                SwitchPanel.Visibility = Visibility.Collapsed;
                SignInPanel.Visibility = Visibility.Visible;
                (SignInPanel.RenderTransform as CompositeTransform).TranslateX = 0;
            }
            this._CurrentUserId = AuthenticationManager2.UserProfile.Id;
        }
        /// <summary>
        /// Slides two panels over 400 ms. The incoming panel is placed one panel width (297, as in
        /// the XAML) away and made visible at once. It stays there for 200 ms, then eases to 0 by
        /// 400 ms. The outgoing panel eases to the opposite side during the first 200 ms and is
        /// collapsed at 200 ms. Going forward, the incoming panel enters from the right (+297) and
        /// the outgoing one leaves to the left (-297); isGoBack mirrors both. The storyboard is not
        /// kept, and no caller waits for it to finish.
        /// </summary>
        private void BeginSwitch(UIElement incoming, UIElement outgoing, bool isGoBack)
        {
            double distance = isGoBack ? -297 : 297;
            (incoming.RenderTransform as CompositeTransform).TranslateX = distance;
            incoming.Visibility = Visibility.Visible;
            Storyboard opacityStoryboard = new Storyboard();
            DoubleAnimationUsingKeyFrames incomingStoryboard = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame incomingFirstKeyFrame = new EasingDoubleKeyFrame();
            // The first incoming key frame at 200 ms holds the panel at its start offset, so it
            // only moves after the outgoing panel has left.
            incomingFirstKeyFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(200));
            incomingFirstKeyFrame.Value = distance;
            EasingDoubleKeyFrame incomingSecondKeyFrame = new EasingDoubleKeyFrame();
            incomingSecondKeyFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(400));
            incomingSecondKeyFrame.Value = 0;
            CubicEase incomingEase = new CubicEase();
            incomingEase.EasingMode = EasingMode.EaseOut;
            incomingSecondKeyFrame.EasingFunction = incomingEase;
            incomingStoryboard.KeyFrames.Add(incomingFirstKeyFrame);
            incomingStoryboard.KeyFrames.Add(incomingSecondKeyFrame);
            Storyboard.SetTarget(incomingStoryboard, incoming);
            Storyboard.SetTargetProperty(incomingStoryboard, "(UIElement.RenderTransform).(CompositeTransform.TranslateX)");
            DoubleAnimationUsingKeyFrames outgoingStoryboard = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame outgoingFirstKeyFrame = new EasingDoubleKeyFrame();
            outgoingFirstKeyFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(200));
            outgoingFirstKeyFrame.Value = -distance;
            CubicEase outgoingEase = new CubicEase();
            outgoingEase.EasingMode = EasingMode.EaseOut;
            outgoingFirstKeyFrame.EasingFunction = outgoingEase;
            outgoingStoryboard.KeyFrames.Add(outgoingFirstKeyFrame);
            Storyboard.SetTarget(outgoingStoryboard, outgoing);
            Storyboard.SetTargetProperty(outgoingStoryboard, "(UIElement.RenderTransform).(CompositeTransform.TranslateX)");
            // This discrete key frame collapses the outgoing panel at 200 ms, the moment its slide
            // ends, so it no longer takes input.
            ObjectAnimationUsingKeyFrames objectOpacityStoryboard = new ObjectAnimationUsingKeyFrames();
            DiscreteObjectKeyFrame objectFirstKeyFrame = new DiscreteObjectKeyFrame();
            objectFirstKeyFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(200));
            objectFirstKeyFrame.Value = Visibility.Collapsed;
            objectOpacityStoryboard.KeyFrames.Add(objectFirstKeyFrame);
            Storyboard.SetTarget(objectOpacityStoryboard, outgoing);
            Storyboard.SetTargetProperty(objectOpacityStoryboard, "Visibility");
            opacityStoryboard.Children.Add(incomingStoryboard);
            opacityStoryboard.Children.Add(outgoingStoryboard);
            opacityStoryboard.Children.Add(objectOpacityStoryboard);
            opacityStoryboard.Begin();
        }
        /// <summary>
        /// Each tick adds one second and shows the seconds left: English text while the e-mail icon
        /// is visible, Chinese otherwise. For example, the first tick shows 59 and the sixtieth
        /// shows 0, which is at once replaced by the original label; the button is then enabled and
        /// the timer stopped. The elapsed count is not reset here; GetCode resets it before the
        /// next start.
        /// </summary>
        private void OnGetCodeTick(object sender, object args)
        {
            this._ElapsedTime++;
            if (this.pathEmail.Visibility == Visibility.Visible)
            {
                btnGetCode.Content = "Sent " + (GetCodeInterval - this._ElapsedTime).ToString();
            }
            else
            {
                btnGetCode.Content = "已发送 " + (GetCodeInterval - this._ElapsedTime).ToString();
            }
            if (this._ElapsedTime >= GetCodeInterval)
            {
                if (this.pathEmail.Visibility == Visibility.Visible)
                {
                    btnGetCode.Content = "Get Code";
                }
                else
                {
                    btnGetCode.Content = "获取验证码";
                }
                btnGetCode.IsEnabled = true;
                this._GetCodeTimer.Stop();
            }
        }
        /// <summary>
        /// From either sign-up panel, back slides to the sign-in panel. On any other panel,
        /// including the switch, tourist and sign-in panels, back closes the whole control and
        /// fires the callback.
        /// </summary>
        private void HandleGoBack()
        {
            if (this.PhoneSignUpPanel.Visibility == Visibility.Visible)
            {
                BeginSwitch(SignInPanel, PhoneSignUpPanel, true);
            }
            else if (this.NormalSignUpPanel.Visibility == Visibility.Visible)
            {
                BeginSwitch(SignInPanel, NormalSignUpPanel, true);
            }
            else
            {
                this.Close();
            }
        }

        #region 处理关闭按钮事件
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 处理切换按钮的事件
        /// <summary>
        /// Every route into registration first asks the server whether registration is allowed and
        /// stays on the sign-in panel if it is not.
        /// </summary>
        private async void OnPhoneSignUpClick(object sender, RoutedEventArgs e)
        {
            if (!await isAllowRegister())
            {
                return;
            }
            BeginSwitch(PhoneSignUpPanel, SignInPanel, false);
        }
        private async void OnNormalSignUpTapped(object sender, TappedRoutedEventArgs e)
        {
            if (!await isAllowRegister())
            {
                return;
            }
            BeginSwitch(NormalSignUpPanel, SignInPanel, false);
        }
        /// <summary>
        /// Awaits AllowRegisterAsync, leaving the UI thread free meanwhile. A refusal is written to
        /// the sign-in panel's banner, which is the panel all callers start from.
        /// </summary>
        private async Task<bool> isAllowRegister()
        {
            AuthenticationService serv = new AuthenticationService();
            AsyncResult result = await serv.AllowRegisterAsync();
            if (result.IsCompleted)
            {
                return true;
            }
            else
            {
                DisplaySignInError(result);
                return false;
            }
        }
        #endregion

        #region 返回按钮的事件
        /// <summary>
        /// The flag tells whether this panel was opened from the bind link on the switch panel or
        /// from the sign-in panel, and the slide goes back to that panel.
        /// </summary>
        private void OnPhoneGoBackClick(object sender, RoutedEventArgs e)
        {
            if (isGobackToSwitchPanel)
                BeginSwitch(SwitchPanel, PhoneSignUpPanel, true);
            else
                BeginSwitch(SignInPanel, PhoneSignUpPanel, true);
        }
        private void OnNormalGoBackClick(object sender, RoutedEventArgs e)
        {
            BeginSwitch(SignInPanel, NormalSignUpPanel, true);
        }
        #endregion

        #region 获取验证码事件
        private void OnGetCodeClick(object sender, RoutedEventArgs e)
        {
            this.GetCode();
        }
        #endregion

        #region 切换账号事件
        /// <summary>
        /// Leaves the saved-account list for the sign-in panel so another account can be typed in.
        /// </summary>
        private void OnSwitchClick(object sender, RoutedEventArgs e)
        {
            BeginSwitch(SignInPanel, SwitchPanel, false);
        }
        /// <summary>
        /// Signs the current user out first, then signs in with the selected entry, using its Key
        /// as the account and its Value as the password. The combo box is filled from UserList with
        /// Key shown. SignIn is reached even when the sign-out failed; that failure is shown on the
        /// switch panel.
        /// </summary>
        private async void OnSignInContinueClick(object sender, RoutedEventArgs e)
        {
            await SignOut();
            var selectedItem = (KeyValuePair<string, string>)comboBox.SelectedItem;
            await SignIn(selectedItem.Key, selectedItem.Value);
        }
        #endregion

        #region 快速登录事件
        private void OnSignInClick(object sender, RoutedEventArgs e)
        {
            SignIn();
        }
        #endregion

        #region 常规注册并登录事件
        private void OnNormalSignUpAndSignInClick(object sender, RoutedEventArgs e)
        {
            NormalSignUp();
        }
        #endregion

        #region 手机或邮箱注册并登录事件
        private void OnPhoneSignUpAndSignInClick(object sender, RoutedEventArgs e)
        {
            PhoneSignUp();
        }
        #endregion

        #region 处理关闭和唤醒事件
        /// <summary>
        /// The time is stamped only while a countdown runs, which is the same condition OnResuming
        /// checks before using it.
        /// </summary>
        private void OnSuspending(object sender, SuspendingEventArgs args)
        {
            if (_GetCodeTimer.IsEnabled)
            {
                _LastDateTime = DateTime.UtcNow;
            }
        }
        /// <summary>
        /// Adds the whole seconds spent suspended to the countdown. For example, suspended at 20
        /// elapsed seconds and resumed 50.7 s later gives 70, which is over 60, so the countdown
        /// ends at once. Resumed after 30 s it gives 50, and the next tick shows 9. After that it
        /// always reloads the profile, awaited with the UI thread free, and rebuilds the panels
        /// with PrepareUI, with the loading overlay shown.
        /// </summary>
        private async void OnResuming(object sender, object args)
        {
            //验证码倒计时
            if (_GetCodeTimer.IsEnabled)
            {
                var delta = DateTime.UtcNow - this._LastDateTime;
                if (delta.TotalSeconds > 0)
                {
                    this._ElapsedTime += (int)delta.TotalSeconds;
                    if (this._ElapsedTime > GetCodeInterval)
                    {
                        this._ElapsedTime = 0;
                        _GetCodeTimer.Stop();
                        btnGetCode.Content = this.pathEmail.Visibility == Visibility.Visible ? "Get Code" : "获取验证码";
                        btnGetCode.IsEnabled = true;
                    }
                }
            }
            ShowLoadingBar();
            AuthenticationService serv = new AuthenticationService();
            await serv.GetUserProfileAsync();
            PrepareUI();
            HideLoadingBar();
        }
        #endregion

        #region 处理手机和PC按键事件
        /// <summary>
        /// When back handling is on, a back navigation of the root frame is cancelled and handled
        /// inside the control, so back moves between panels or closes the overlay instead of
        /// leaving the page. Forward and new navigations pass through.
        /// </summary>
        private void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            if (!this._HandleBackRequest)
            {
                return;
            }
            if (e.NavigationMode == NavigationMode.Back)
            {
                e.Cancel = true;
                this.HandleGoBack();
            }
        }
        /// <summary>
        /// Handles the system back button only when the window hosts a Frame and no earlier handler
        /// has claimed it. Setting Handled keeps later handlers from acting on the same press.
        /// </summary>
        private void OnBackRequested(object sender, BackRequestedEventArgs args)
        {
            if (!this._HandleBackRequest)
            {
                return;
            }
            if (Window.Current != null && Window.Current.Content is Frame && !args.Handled)
            {
                args.Handled = true;
                this.HandleGoBack();
            }
        }
        #endregion

        /// <summary>
        /// Starts the launch without awaiting it and returns true. False comes only from a
        /// synchronous exception, such as a malformed URL rejected by the Uri constructor; a launch
        /// that fails later still counts as true. Callers ignore the result.
        /// </summary>
        bool NavigateToWebPage(string url)
        {
            try
            {
                Windows.System.Launcher.LaunchUriAsync(new Uri(url));
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region 处理菊花
        /// <summary>
        /// The overlay's tinted background is last in the grid, so it sits above every panel and
        /// takes pointer input while a request runs. The progress bar animates only while it is
        /// indeterminate.
        /// </summary>
        private void ShowLoadingBar()
        {
            this.LoadingBar.IsIndeterminate = true;
            this.LoadingPanel.Visibility = Visibility.Visible;
        }
        private void HideLoadingBar()
        {
            this.LoadingPanel.Visibility = Visibility.Collapsed;
            this.LoadingBar.IsIndeterminate = false;
        }
        #endregion

        #region 处理登录
        /// <summary>
        /// Builds the banner text from the result's Error, which must be a NewAccountError. Codes
        /// 400 to 599 get a fixed Chinese service-unavailable text; any other code uses the
        /// server's message. Both forms end with the localized code label and the number. For
        /// example, 503 with label L gives the fixed text followed by " (L:503)", and 1002 with
        /// message M gives "M (L:1002)".
        /// </summary>
        private string GetErrorInfo(IAsyncResult result)
        {
            string errorCodeLabel = ResourceLoader.GetForCurrentView("SeldaLor/Resources").GetString("SignInControlErrorCode");
            string message;
            var code = result.Error.ErrorCode;
            if (code >= 400 && code < 600)
            {
                message = "当前服务不可用 (" + errorCodeLabel;
                message += ":";
                message += code.ToString();
            }
            else
            {
                message = result.Error.ErrorMessage + " (";
                message += errorCodeLabel;
                message += ":";
                message += code.ToString();
            }
            return message + ")";
        }
        /// <summary>
        /// Uses the arguments when an account is passed and the sign-in text boxes otherwise. If
        /// the account or the password is empty, it does nothing. The credentials are copied to
        /// AuthenticationManager2.TempAccount and TempPsd before the request. The button stays
        /// disabled and the overlay stays shown until the await returns. Success closes the control
        /// and failure fills the sign-in banner; the overlay and button are restored in both cases.
        /// </summary>
        private async Task SignIn(string account = null, string password = null)
        {
            if (string.IsNullOrEmpty(account))
            {
                account = this.txtAccount.Text;
                password = this.txtPassword.Text;
            }
            if (!string.IsNullOrEmpty(account) && !string.IsNullOrEmpty(password))
            {
                AuthenticationManager2.TempAccount = account;
                AuthenticationManager2.TempPsd = password;
                HideSignInError();
                this.btnSignIn.IsEnabled = false;
                ShowLoadingBar();
                AuthenticationService service = new AuthenticationService();
                var result = await service.SignInAsync(account, password);
                if (result.IsCompleted)
                {
                    Close();
                }
                else
                {
                    DisplaySignInError(result);
                }
                HideLoadingBar();
                this.btnSignIn.IsEnabled = true;
            }
        }
        /// <summary>
        /// The sign-in banner is also where registration refusals from isAllowRegister appear.
        /// </summary>
        private void DisplaySignInError(IAsyncResult result)
        {
            this.txtSignInError.Text = GetErrorInfo(result);
            this.SignInErrorInfo.Visibility = Visibility.Visible;
        }
        private void HideSignInError()
        {
            this.SignInErrorInfo.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 手机登录
        /// <summary>
        /// Needs both the number and the code. With the flag false it registers by phone; with the
        /// flag true it binds a phone or an e-mail address to the current account, choosing by
        /// which icon is visible. On success the matching Bind flag on the profile is set, for a
        /// new phone registration as well, before Close. On failure the code panel's banner shows
        /// the error.
        /// </summary>
        private async void PhoneSignUp()
        {
            string BindNumber = this.txtBindNumber.Text;
            string Code = this.txtCode.Text;
            if (!string.IsNullOrEmpty(BindNumber) && !string.IsNullOrEmpty(Code))
            {
                HidePhoneSignUpError();
                this.btnPhoneSignUpAndSignIn.IsEnabled = false;
                ShowLoadingBar();
                AuthenticationService serv = new AuthenticationService();
                AsyncResult result = null;

                if (isGobackToSwitchPanel == false)
                {
                    result = await serv.PhoneSignUpAsync(BindNumber, Code);
                }
                else
                {
                    if (this.pathPhone.Visibility == Visibility.Visible)
                        result = await serv.BindPhoneAndSignInAsync(BindNumber, Code);
                    else
                        result = await serv.BindEmailAndSignInAsync(BindNumber, Code);
                }

                if (result.IsCompleted)
                {
                    if (this.pathPhone.Visibility == Visibility.Visible)
                    {
                        AuthenticationManager2.UserProfile.BindPhone = true;
                    }
                    else if (this.pathEmail.Visibility == Visibility.Visible)
                    {
                        AuthenticationManager2.UserProfile.BindEmail = true;
                    }
                    Close();
                }
                else
                {
                    DisplayPhoneSignUpError(result);
                }
                HideLoadingBar();
                this.btnPhoneSignUpAndSignIn.IsEnabled = true;
            }
        }
        /// <summary>
        /// Needs a non-empty number and, in e-mail mode, one that StrHelper accepts as an e-mail
        /// address; otherwise nothing happens and no message is shown. The button is disabled
        /// before the request so it cannot be pressed again while waiting. On success the countdown
        /// starts and the button stays disabled until the timer re-enables it. On failure the error
        /// is shown and the button is enabled again.
        /// </summary>
        private async void GetCode()
        {
            string BindNumber = this.txtBindNumber.Text;
            if (!string.IsNullOrEmpty(BindNumber) && ((this.pathEmail.Visibility != Visibility.Visible) || Utilities.StrHelper.IsValidEmail(BindNumber)))
            {
                this.btnGetCode.IsEnabled = false;
                AuthenticationService serv = new AuthenticationService();
                AsyncResult result = null;
                if (isGobackToSwitchPanel == false)
                {
                    result = await serv.GetCodeAsync(BindNumber);
                }
                else
                {
                    if (this.pathPhone.Visibility == Visibility.Visible)
                        result = await serv.GetCodeInBindPhoneAsync(BindNumber);
                    else
                        result = await serv.GetCodeInBindEmailAsync(BindNumber);
                }

                if (result.IsCompleted)
                {
                    this._ElapsedTime = 0;
                    if (this.pathEmail.Visibility == Visibility.Visible)
                    {
                        // The initial label matches GetCodeInterval at zero elapsed seconds; the
                        // first tick then shows 59.
                        btnGetCode.Content = "Sent 60";
                    }
                    else
                    {
                        btnGetCode.Content = "已发送 60";
                    }
                    this._GetCodeTimer.Start();
                }
                else
                {
                    DisplayPhoneSignUpError(result);
                    this.btnGetCode.IsEnabled = true;
                }
            }
        }
        private void DisplayPhoneSignUpError(IAsyncResult result)
        {
            this.txtPhoneSignUpError.Text = GetErrorInfo(result);
            this.PhoneSignUpErrorInfo.Visibility = Visibility.Visible;
        }
        private void HidePhoneSignUpError()
        {
            this.PhoneSignUpErrorInfo.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 切换登录
        /// <summary>
        /// Does nothing when no user is signed in. A successful sign-out clears the recorded id and
        /// a failed one fills the switch panel's banner. Both outcomes return normally, so the
        /// caller carries on with the next sign-in.
        /// </summary>
        private async Task SignOut()
        {
            if (AuthenticationManager2.UserProfile.IsSignedIn)
            {
                this.HideSwitchError();
                this.ShowLoadingBar();
                AuthenticationService serv = new AuthenticationService();
                AsyncResult result = await serv.SignOutAsync();
                if (result.IsCompleted)
                {
                    this._CurrentUserId = null;
                }
                else
                {
                    this.DisplaySwitchError(result);
                }
                this.HideLoadingBar();
            }
        }
        private void DisplaySwitchError(IAsyncResult result)
        {
            this.txtSwitchError.Text = GetErrorInfo(result);
            this.SwitchErrorInfo.Visibility = Visibility.Visible;
        }
        private void HideSwitchError()
        {
            this.SwitchErrorInfo.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 常规注册
        /// <summary>
        /// Checks the account first, then the password, stopping at the first failure; each
        /// validator writes its own message into the normal sign-up banner. Only valid input is
        /// copied to the temporary credentials and sent to NormalSignUpAsync. Success closes the
        /// control and failure shows the server error in the same banner.
        /// </summary>
        private async void NormalSignUp()
        {
            string Account = this.txtNormalAccount.Text;
            string Password = this.txtNormalPassword.Text;
            if (!(string.IsNullOrEmpty(Account) || string.IsNullOrEmpty(Password)))
            {
                if (!ValidateAccountChar(Account))
                {
                    return;
                }
                if (!ValidatePasswordChar(Password))
                {
                    return;
                }
                AuthenticationManager2.TempAccount = Account;
                AuthenticationManager2.TempPsd = Password;

                HideNormalSignUpError();
                this.btnNormalSignUpAndSignIn.IsEnabled = false;
                ShowLoadingBar();
                AuthenticationService serv = new AuthenticationService();
                AsyncResult result = await serv.NormalSignUpAsync(Account, Password);
                if (result.IsCompleted)
                {
                    Close();
                }
                else
                {
                    DisplayNormalSignUpError(result);
                }
                HideLoadingBar();
                this.btnNormalSignUpAndSignIn.IsEnabled = true;
            }
        }
        /// <summary>
        /// Accepts 6 to 30 characters, inclusive, made only of ASCII letters, digits and '.', '_',
        /// '-', '@'. "user_01" (7 characters) passes, "abc" fails on length, and a 6-character name
        /// starting with a Chinese character fails on that character. The e-mail form itself is not
        /// checked; '@' may appear anywhere.
        /// </summary>
        private bool ValidateAccountChar(string account)
        {
            int iallowerLength = account.Length;
            if (iallowerLength < 6 || iallowerLength > 30)
            {
                this.txtNormalSignUpError.Text = "用户名或邮箱长度为6-30个字符";
                this.NormalSignUpErrorInfo.Visibility = Visibility.Visible;
                return false;
            }
            foreach (char c in account)
            {
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') ||
                   (c == '.') || (c == '_' ||c == '-' || c == '@'))
                {
                    continue;
                }
                else
                {
                    this.txtNormalSignUpError.Text = "请输入正确的用户名或邮箱";
                    this.NormalSignUpErrorInfo.Visibility = Visibility.Visible;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Accepts 6 to 30 characters, each in the range 33 to 126, which is printable ASCII
        /// without the space. "pass word" fails on the space (32), and a tab or any non-ASCII
        /// letter fails as well.
        /// </summary>
        private bool ValidatePasswordChar(string password)
        {
            int iallowerLength = password.Length;
            if (iallowerLength < 6 || iallowerLength > 30)
            {
                this.txtNormalSignUpError.Text = "密码长度为6-30个字符";
                this.NormalSignUpErrorInfo.Visibility = Visibility.Visible;
                return false;
            }
            foreach (char c in password)
            {
                if (c > 32 && c < 127)
                {
                    continue;
                }
                else
                {
                    this.txtNormalSignUpError.Text = "密码必需由英文字母、数字或特殊符号组成";
                    this.NormalSignUpErrorInfo.Visibility = Visibility.Visible;
                    return false;
                }
            }
            return true;
        }
        private void DisplayNormalSignUpError(IAsyncResult result)
        {
            this.txtNormalSignUpError.Text = GetErrorInfo(result);
            this.NormalSignUpErrorInfo.Visibility = Visibility.Visible;
        }
        private void HideNormalSignUpError()
        {
            this.NormalSignUpErrorInfo.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 游客登录
        /// <summary>
        /// Slides to the tourist panel before requesting the generated account. The two labels are
        /// filled only when the request succeeds; otherwise they stay as they were, which is empty
        /// on the first visit, and the sign-up button then does nothing.
        /// </summary>
        private async void btnTouristSignIn_Click(object sender, RoutedEventArgs e)
        {
            if (!await isAllowRegister())
            {
                return;
            }
            BeginSwitch(TouristSignInPanel, SignInPanel, false);
            AuthenticationService serv = new AuthenticationService();
            var result = await serv.GetNewAccountAsync();
            if (result.IsCompleted)
            {
                tblTouristAccount.Text = result.Account;
                tblTouristPassword.Text = result.Pwd;
            }
        }
        /// <summary>
        /// Registers the generated pair through the same NormalSignUpAsync as the normal form. On
        /// success it captures the tourist panel, with the credentials on it, before the slide
        /// collapses it, then asks whether to save the picture. The callback fires only later, when
        /// Close runs from one of the tip panel's buttons. A failure shows no message and leaves
        /// the panel as it was, with the button enabled again.
        /// </summary>
        private async void btnTouristSignUp_Click(object sender, RoutedEventArgs e)
        {
            string Account = this.tblTouristAccount.Text;
            string Password = this.tblTouristPassword.Text;
            if (!(string.IsNullOrEmpty(Account) || string.IsNullOrEmpty(Password)))
            {
                AuthenticationManager2.TempAccount = Account;
                AuthenticationManager2.TempPsd = Password;

                this.btnTouristSignUp.IsEnabled = false;
                ShowLoadingBar();
                AuthenticationService serv = new AuthenticationService();
                AsyncResult result = await serv.NormalSignUpAsync(Account, Password);
                if (result.IsCompleted)
                {
                    await GetTouristImg();
                    BeginSwitch(TouristSignInTipPanel, TouristSignInPanel, false);
                }
                HideLoadingBar();
                this.btnTouristSignUp.IsEnabled = true;
            }
        }
        /// <summary>
        /// Clears the bind flag so the code panel registers a new phone account and its back button
        /// returns to the sign-in panel.
        /// </summary>
        private void btnPhoneSignUp_Tapped(object sender, TappedRoutedEventArgs e)
        {
            this.isGobackToSwitchPanel = false;
            BeginSwitch(PhoneSignUpPanel, SignInPanel, false);
        }

        private void btnTouristSignInGoBack_Click(object sender, RoutedEventArgs e)
        {
            BeginSwitch(SignInPanel, TouristSignInPanel, true);
        }
        /// <summary>
        /// Renders the tourist panel at its current on-screen size. PixelWidth and PixelHeight are
        /// physical pixels, so they can be larger than the layout size at higher display scales.
        /// GetPixelsAsync returns BGRA8 data, which SaveTouristImg passes on as Bgra8.
        /// </summary>
        private async Task GetTouristImg()
        {
            RenderTargetBitmap renderBitmap = new RenderTargetBitmap();
            await renderBitmap.RenderAsync(this.TouristSignInPanel);
            imgWidth = (uint)renderBitmap.PixelWidth;
            imgHeight = (uint)renderBitmap.PixelHeight;
            this.buffer = await renderBitmap.GetPixelsAsync();
        }
        /// <summary>
        /// Writes the captured pixels as a JPEG in the Pictures library, named after the current
        /// tick count and replacing any file with the same name. Alpha is ignored because JPEG has
        /// no alpha channel. Both DPI values are the view's logical DPI. Nothing is written when no
        /// capture exists.
        /// </summary>
        private async Task SaveTouristImg()
        {
            if (this.buffer != null)
            {
                var file = await KnownFolders.PicturesLibrary.CreateFileAsync(DateTime.Now.Ticks + ".jpg", CreationCollisionOption.ReplaceExisting);
                using (var stream = await file.OpenAsync(FileAccessMode.ReadWrite))
                {
                    var encoder = await BitmapEncoder.CreateAsync(BitmapEncoder.JpegEncoderId, stream);
                    encoder.SetPixelData(
                       BitmapPixelFormat.Bgra8,
                       BitmapAlphaMode.Ignore,
                       imgWidth,
                       imgHeight,
                       //logical DPI
                       Windows.Graphics.Display.DisplayInformation.GetForCurrentView().LogicalDpi,
                       Windows.Graphics.Display.DisplayInformation.GetForCurrentView().LogicalDpi,
                       buffer.ToArray());
                    await encoder.FlushAsync();
                }
            }
        }
        /// <summary>
        /// Also used by the tip panel's close button. If saving throws, the exception is swallowed
        /// and Close is skipped, so the tip panel stays open and the user can choose again.
        /// </summary>
        private async void btnTouristSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await SaveTouristImg();
                Close();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// After the registration check, it requests the sign-in URL. The continuation is not bound
        /// to the UI thread, so SetPriviniaVisible marshals its work to the main view's dispatcher.
        /// </summary>
        private async void btnZhiSignUp_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (!await isAllowRegister())
            {
                return;
            }
            AuthenticationService service = new AuthenticationService();
            service.GetPriviniaUrlAsync().ContinueWith(SetPriviniaVisible);
        }
        /// <summary>
        /// Shows the full-screen web panel, URL-decodes the returned URL and navigates the WebView
        /// to it, all on the dispatcher. The dispatch is not awaited.
        /// </summary>
        private void SetPriviniaVisible(Task<UrlAsyncResult> urlAsyncResult)
        {
            CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                this.PriviniaSigninPanel.Visibility = Visibility.Visible;
                var url = WebUtility.UrlDecode(urlAsyncResult.Result.URL);
                WebView.Navigate(new Uri(url));
            });


        }
        private void CloseWebView_Click(object sender, RoutedEventArgs e)
        {
            this.PriviniaSigninPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The page sends JSON with msg and msgvalue. On success msgvalue is split on '&amp;' into
        /// name=value pairs, and the first five values are passed by position; their names are not
        /// read. For example, "a=1&amp;b=2&amp;c=3&amp;d=4&amp;e=5" passes "1" to "5". Splitting on
        /// '=' keeps only the text between the first and second '='. A completed sign-in restores
        /// the overlay and button and closes the control. A failed sign-in leaves the web page
        /// open.
        /// </summary>
        private async void WebView_ScriptNotify(object sender, NotifyEventArgs e)
        {
            PriviniaLoginSuccessModel deserializePriviniaModel = Newtonsoft.Json.JsonConvert.DeserializeObject<PriviniaLoginSuccessModel>(e.Value);
            string zhijistatus = deserializePriviniaModel.msg;
            if (zhijistatus == "LOGIN_SUCCESS")
            {
                string Base64PriviniaData = deserializePriviniaModel.msgvalue;
                string[] results = Base64PriviniaData.Split('&');
                List<KeyValuePair<string, string>> columnList = new List<KeyValuePair<string, string>>();
                for (int i = 0; i < results.Length; i++)
                {
                    string[] column = results[i].Split('=');
                    columnList.Add(new KeyValuePair<string, string>(column[0], column[1]));
                }

                AuthenticationService service = new AuthenticationService();
                var result = await service.SignInFromPrivinia(columnList[0].Value, columnList[1].Value, columnList[2].Value, columnList[3].Value, columnList[4].Value);
                if (result.IsCompleted)
                {
                    this.HideLoadingBar();
                    this.btnSignIn.IsEnabled = true;
                    this.Close();
                }
            }
            // This second status string hides the web panel and returns to the overlay without
            // signing in.
            if (zhijistatus == "LOGIN_CANCEL")
            {
                this.PriviniaSigninPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hides the web panel only; the WebView keeps its page, and the overlay stays open.
        /// </summary>
        private void CloseWebViewButton_Click(object sender, RoutedEventArgs e)
        {
            this.PriviniaSigninPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Closes without saving, which fires the callback just as the save path does.
        /// </summary>
        private void btnTouristNotSave_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}
