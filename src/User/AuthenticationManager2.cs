/*
 * Runs a player sign-in flow on the main view's dispatcher, either by showing a sign-in control
 * inside the app or by opening the login address in the system browser, and turns the callback
 * result into an IAsyncOperation. Static state ties the steps together: the user id captured when
 * a flow starts, a flag for an open flow, and a pending callback that only browser flows leave
 * behind. A call made while a flow is open closes it instead of starting another, and Resuming
 * completes a pending browser flow when the app comes back. DetectType compares the captured id
 * with the current profile to name the change. The cache section keeps the last user id and up to
 * three account/password pairs in a user-protected XML file in local storage, reloading the file
 * before each write.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System;
using Windows.System.Profile;
using Windows.UI;
using Windows.UI.Notifications;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.ApplicationModel.Core;
using SeldaLor.Service;
using SeldaLor.Tools;
using SeldaLor.Utilities;
using Windows.Data.Xml.Dom;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.DataProtection;

namespace SeldaLor.User
{
    /// <summary>
    /// 用户认证类面
    /// </summary>
    public static class AuthenticationManager2
    {
        #region Public Properties
        /// <summary>
        /// The single profile instance read by every flow; nothing here replaces it, so DetectType
        /// sees whatever state other code writes into it.
        /// </summary>
        private static UserInformation2 _UserProfile = new UserInformation2();
        public static UserInformation2 UserProfile
        {
            get { return _UserProfile; }
        }

        /// <summary>
        /// True while a sign-in control or browser flow is pending. It is set only after Show
        /// succeeds or the browser launch is started, and cleared when the control reports, when
        /// Resuming runs, or when a second call closes the flow.
        /// </summary>
        private static bool _IsOpened = false;
        private static SignInControl _SignInControl = null;
        private static SignInControl _NewSignInControl = null;
        /// <summary>
        /// User id captured at the start of each flow; DetectType compares the current profile
        /// against it.
        /// </summary>
        private static string _OriginalUserId = null;
        /// <summary>
        /// Pending result handler, stored only by the browser path because the app cannot observe
        /// the browser; Resuming or a second authenticate call fires it and then clears it.
        /// </summary>
        private static EventHandler<AuthenticationAsyncResult2> _Callback = null;


        /// <summary>
        /// Base login address; while it is null every flow fails with error 20000 before any UI
        /// opens.
        /// </summary>
        internal static Uri AuthenticationUri { get; set; }
        /// <summary>
        /// Name of the protected cache file in the app's local folder.
        /// </summary>
        private const string OAuthFile = "05C684B7-E422-4BE3-B9FF-CE3474E5F9DC.oauth";
        #endregion

        #region Event Handlers -- Access To Dialog
        public static IAsyncOperation<AuthenticationAsyncResult2> AuthenticateAsync()
        {
            Log.DebugLogin("AuthenticationManager_AuthenticateAsync");
            // Delegates to the command overload with a freshly built navigation command.
            return AuthenticateAsync(new AuthenticationNavigationCommand2());
        }

        public static IAsyncOperation<AuthenticationAsyncResult2> AuthenticateAsync([In] INavigationCommand command)
        {
            Log.DebugLogin("AuthenticationManager_AuthenticateAsync");
            command = (command as AuthenticationNavigationCommand)?.Body ?? command;
            Log.DebugLogin(command.ToString());
            // Bridges the callback to an awaitable; TaskCompletionSource.SetResult throws if
            // called twice, so each flow must report at most once.
            var callbacktask = new TaskCompletionSource<AuthenticationAsyncResult2>();
            AuthenticateCore(command, (o, result) =>
                                          {
                                              callbacktask.SetResult(result);
                                              Log.DebugLogin(result.ToString());
                                              Log.UploadLogin();
                                          });
            return callbacktask.Task.AsAsyncOperation();
        }

        public static IAsyncOperation<AuthenticationAsyncResult2> NewAuthenticateAsync([In] INavigationCommand command)
        {
            command = (command as AuthenticationNavigationCommand)?.Body ?? command;
            TaskCompletionSource<AuthenticationAsyncResult2> callbacktask = new TaskCompletionSource<AuthenticationAsyncResult2>();
            // Same callback-to-task bridge as above, but for the newer control path and without
            // logging or log upload.
            NewAuthenticateCore(
                command,
                new EventHandler<AuthenticationAsyncResult2>(
                    (o, result) =>
                    {
                        callbacktask.SetResult(result);
                    }));
            return callbacktask.Task.AsAsyncOperation();
        }

        private static void AuthenticateCore(INavigationCommand command, EventHandler<AuthenticationAsyncResult2> callback)
        {
            Log.DebugLogin("AuthenticationManager_AuthenticateCore");
            // All work is posted to the main view's dispatcher because it touches XAML controls
            // and Window.Current; RunAsync is not awaited, so this method returns before the flow
            // starts.
            CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(
                Windows.UI.Core.CoreDispatcherPriority.Normal,
                () =>
                {
                    Log.DebugLogin(UserProfile.ToString());
                    // Captured before any UI opens so that a later DetectType can tell what
                    // changed during the flow.
                    _OriginalUserId = UserProfile.Id;

                    Log.DebugLogin(ApplicationManager2.TokenIsValid.ToString());

                    // Without a valid app token or a login address the flow cannot start; Retry is
                    // called and error 20000 is reported at once.
                    if (!ApplicationManager2.TokenIsValid || AuthenticationUri == null)
                    {
                        ApplicationManager2.Retry();
                        FireAuthenticationCallback(callback,
                                                   new AuthenticationAsyncResult2(
                                                       Error.Throw(20000)));
                        Log.UploadLogin();
                        return;
                    }

                    Log.DebugLogin(_IsOpened.ToString());

                    // A second call while a flow is open works as a toggle: it closes the in-app
                    // control and reports the stored browser callback and its own with the
                    // detected change, rather than opening a new screen.
                    if (_IsOpened)
                    {
                        if (_SignInControl != null)
                        {
                            _SignInControl.Close();
                            _SignInControl = null;
                        }
                        if (_Callback != null)
                        {
                            FireAuthenticationCallback(_Callback, new AuthenticationAsyncResult2(DetectType(), null));
                            _Callback = null;
                        }
                        FireAuthenticationCallback(callback, new AuthenticationAsyncResult2(DetectType(), null));
                        _IsOpened = false;
                    }
                    else
                    {
                        Log.DebugLogin("" + command.Type);
                        // Only these two display locations start a flow.
                        switch (command.Type)
                        {
                            case DisplayLocation.InApp:
                                AuthenticateInApp(command, callback);
                                break;
                            case DisplayLocation.InSystem:
                                AuthenticateInBrowser(callback);
                                break;
                        }
                    }

                    Log.UploadLogin();
                });
        }

        /// <summary>
        /// Mirrors AuthenticateCore for the newer sign-in control, using the same token check,
        /// toggle and browser fallback, without logging.
        /// </summary>
        private static void NewAuthenticateCore(INavigationCommand command, EventHandler<AuthenticationAsyncResult2> callback)
        {
            CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(
                Windows.UI.Core.CoreDispatcherPriority.Normal,
                () =>
                {
                    _OriginalUserId = UserProfile.Id;

                    if (!ApplicationManager2.TokenIsValid || AuthenticationUri == null)
                    {
                        ApplicationManager2.Retry();
                        FireAuthenticationCallback(callback,
                                                   new AuthenticationAsyncResult2(
                                                       Error.Throw(20000)));
                        return;
                    }

                    if (_IsOpened)
                    {
                        if (_NewSignInControl != null)
                        {
                            _NewSignInControl.Close();
                            _NewSignInControl = null;
                        }
                        if (_Callback != null)
                        {
                            FireAuthenticationCallback(_Callback, new AuthenticationAsyncResult2(DetectType(), null));
                            _Callback = null;
                        }
                        FireAuthenticationCallback(callback, new AuthenticationAsyncResult2(DetectType(), null));
                        _IsOpened = false;
                    }
                    else
                    {
                        switch (command.Type)
                        {
                            case DisplayLocation.InApp:
                                NewAuthenticateInApp(command, callback);
                                break;
                            case DisplayLocation.InSystem:
                                AuthenticateInBrowser(callback);
                                break;
                        }
                    }
                });
        }

        /// <summary>
        /// Shows the in-app control, and its completion handler forwards the control's result. A
        /// false return from Show is reported as error 20000, and any exception resets the state so
        /// a later call can open again.
        /// </summary>
        private static void AuthenticateInApp(INavigationCommand command, EventHandler<AuthenticationAsyncResult2> callback)
        {
            try
            {
                Log.DebugLogin("AuthenticationManager_AuthenticateInApp");
                // With no current XAML window the control cannot be shown, so the browser flow is
                // used instead.
                if (Window.Current == null)
                {
                    Log.DebugLogin("Windows.UI.Xaml.Window.Current == null");
                    AuthenticateInBrowser(callback);
                    return;
                }
                _SignInControl = new SignInControl();
                _SignInControl.LoadCommand(command, true);
                Log.DebugLogin("开始拉起登录界面");
                // The handler clears _IsOpened before reporting, so a call made from the result
                // handler starts a new flow instead of toggling.
                bool shown = _SignInControl.Show((o, result) =>
                                                 {
                                                     _IsOpened = false;
                                                     FireAuthenticationCallback(callback, result);
                                                 });
                Log.DebugLogin("" + shown);
                if (!shown)
                {
                    FireAuthenticationCallback(callback, new AuthenticationAsyncResult2(Error.Throw(20000)));
                }
                else
                    _IsOpened = true;

                Log.UploadLogin();
            }
            catch (Exception ex)
            {
                CoreApplication.MainView.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    ExceptionHelper.ShowError("登陆有问题", ex);
                });
                // Reset so the next call opens a new control instead of taking the toggle branch.
                _SignInControl = null;
                _IsOpened = false;
                FireAuthenticationCallback(callback, new AuthenticationAsyncResult2(Error.Throw(20000)));
            }
        }

        /// <summary>
        /// Builds the newer control inside the command's parent container, loads the command into
        /// it and shows it as AuthenticateInApp does: the control's result reaches the callback,
        /// and _IsOpened is set while it is open.
        /// </summary>
        private static async void NewAuthenticateInApp(
            [In] INavigationCommand command,
            [In] EventHandler<AuthenticationAsyncResult2> callback)
        {
            try
            {
                if (Window.Current == null)
                {
                    AuthenticateInBrowser(callback);
                    return;
                }
                _NewSignInControl = new SignInControl();
                _NewSignInControl.LoadCommand(command, true);
                if (_NewSignInControl.Show((o, result) => { _IsOpened = false; FireAuthenticationCallback(callback, result); }))
                    _IsOpened = true;
                else
                    FireAuthenticationCallback(callback, new AuthenticationAsyncResult2(Error.Throw(20000)));
            }
            catch (Exception ex)
            {
                CoreApplication.MainView.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    ExceptionHelper.ShowError("登陆有问题", ex);
                });
                _NewSignInControl = null;
                _IsOpened = false;
                FireAuthenticationCallback(callback, new AuthenticationAsyncResult2(Error.Throw(20000)));
            }
        }
 

        /// <summary>
        /// Opens the login address in the system browser with "?action=tologin" appended to its
        /// original string. The launch is not awaited, so the flow is marked open and the callback
        /// stored immediately; the result arrives later through Resuming.
        /// </summary>
        private static void AuthenticateInBrowser(EventHandler<AuthenticationAsyncResult2> callback)
        {
            try
            {
#pragma warning disable 4014
                Launcher.LaunchUriAsync(new Uri($"{AuthenticationUri.OriginalString}?action=tologin"));
#pragma warning restore 4014
                _IsOpened = true;
                _Callback = callback;
            }
            catch
            {
                // Only exceptions thrown synchronously, such as while building the address, reach
                // this handler; they are reported as error 20000.
                FireAuthenticationCallback(callback, new AuthenticationAsyncResult2(Error.Throw(20000)));
            }
        }

        /// <summary>
        /// Copies the handler to a local and invokes it later on the main view's dispatcher, with a
        /// null sender. Results therefore always arrive asynchronously on the UI thread, and a null
        /// callback is ignored.
        /// </summary>
        private static void FireAuthenticationCallback(EventHandler<AuthenticationAsyncResult2> callback, AuthenticationAsyncResult2 result)
        {
            var actual = callback;
            if (actual != null)
                CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () => { actual(null, result); });
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 需要确认Token是否有效
        /// </summary>
        public static async void Resuming()
        {
            // Acts only when a browser flow left a callback. The service is asked for the user
            // profile; on success the detected change is reported, otherwise None is reported with
            // the service error. _Callback is cleared at the end in every case.
            var callback = _Callback;
            if (callback != null)
            {
                var authenticationService = new AuthenticationService();
                AsyncResult result = await authenticationService.GetUserProfileAsync();
                // A call made during the await still saw the flow as open: it has reported this
                // callback already, and one it stored since is left for its own flow.
                if (_Callback != callback)
                {
                    return;
                }
                _IsOpened = false;

                if (result.IsCompleted)
                {
                    FireAuthenticationCallback(callback, new AuthenticationAsyncResult2(DetectType(), null));
                }
                else
                {
                    FireAuthenticationCallback(callback, new AuthenticationAsyncResult2(AuthenticationAction.None, result.Error));
                }
            }

            _Callback = null;
        }
        #endregion

        #region User Detect

        /// <summary>
        /// 用户状态变迁
        /// SignIn 登录
        /// Switch 切换
        /// SignOut 退出
        /// None 无
        /// </summary>
        internal static AuthenticationAction DetectType()
        {
            // Traced cases: captured id null and now signed in gives SignIn; "a" and now signed
            // out gives SignOut; "a" and now "b" gives Switch; "a" and still "a", or null and
            // still signed out, gives None.
            var userId = _OriginalUserId;
            var type = AuthenticationAction.None;
            if (string.IsNullOrEmpty(userId))
            {
                if (UserProfile.IsSignedIn) type = AuthenticationAction.SignIn;
            }
            else if (!UserProfile.IsSignedIn) type = AuthenticationAction.SignOut;
            else if (userId != UserProfile.Id) type = AuthenticationAction.Switch;
            return type;
        }

        #endregion

        #region User Login Cache

        /// <summary>
        /// Last signed-in user id as read from or written to the cache file.
        /// </summary>
        private static string _CachedUserId = null;
        /// <summary>
        /// Set once the first read through CachedUserId has loaded the file, so later reads skip
        /// loading.
        /// </summary>
        private static bool _CacheIsLoaded = false;

        /// <summary>
        /// The first read blocks the caller with Wait until the file has been loaded; a missing or
        /// unreadable file leaves the id null.
        /// </summary>
        internal static string CachedUserId
        {
            get
            {
                if (!_CacheIsLoaded)
                {
                    LoadUserFromCacheAsync().Wait();
                    _CacheIsLoaded = true;
                }

                return _CachedUserId;
            }
        }

        /// <summary>
        /// Runs only when the id changes. The file is loaded first so that UserList holds the saved
        /// accounts; the new id is assigned after loading, since loading would overwrite it, and
        /// then the whole file is rewritten. The call blocks until the write finishes.
        /// </summary>
        internal static void UpdateCacheUserId(string userId)
        {
            if (_CachedUserId != userId)
            {
                LoadUserFromCacheAsync().Wait();
                _CachedUserId = userId;
                SaveUserIntoCacheAsync().Wait();
            }
        }
        /// <summary>
        /// 保存至缓存
        /// </summary>
        private static async Task SaveUserIntoCacheAsync()
        {
            // Deletes the old file and ignores errors, then builds an OAuth root holding an
            // optional User element and one ComboUser element per saved pair. The XML text is
            // protected for the current user and written with ReplaceExisting.
            // Not resumed on the caller's context: CachedUserId and UpdateCacheUserId block it.
            await Task.Run(async () =>
            {
                try
                {
                    var file = await ApplicationData.Current.LocalFolder.TryGetItemAsync(OAuthFile);
                    if (file is StorageFile)
                    {
                        await (file as StorageFile).DeleteAsync();
                    }
                }
                catch
                {

                }
                StorageFolder folder = ApplicationData.Current.LocalFolder;

                // The pending account is merged to the front of UserList on every save.
                // TempAccount is not cleared here, so each save moves the same pair to the front
                // again.
                if (!string.IsNullOrEmpty(TempAccount))
                {
                    SetUserAccountPsd(TempAccount, TempPsd);
                }

                XmlDocument doc = new XmlDocument();
                XmlElement user = doc.CreateElement("OAuth");
                doc.AppendChild(user);

                if (!string.IsNullOrWhiteSpace(_CachedUserId))
                {
                    XmlElement userIdElement = doc.CreateElement("User");
                    userIdElement.InnerText = _CachedUserId;
                    user.AppendChild(userIdElement);
                }
                // UserList is null until SetUserAccountPsd or a successful load creates it; then
                // no ComboUser element is written.
                foreach (var item in UserList ?? new List<KeyValuePair<string, string>>())
                {
                    XmlElement userAccount = doc.CreateElement("ComboUser");
                    userAccount.SetAttribute("account", item.Key);
                    userAccount.SetAttribute("psd", item.Value);
                    user.AppendChild(userAccount);
                }



                IBuffer buff = CryptographicBuffer.ConvertStringToBinary(doc.GetXml(), BinaryStringEncoding.Utf8);

                // The "LOCAL=user" descriptor ties the protected bytes to the current user; the
                // loader's parameterless provider reads the descriptor from the protected data.
                DataProtectionProvider provider = new DataProtectionProvider("LOCAL=user");

                buff = await provider.ProtectAsync(buff);

                await Utility.SaveBufferAsync(buff, folder, OAuthFile, CreationCollisionOption.ReplaceExisting);

                folder = null;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs on the thread pool and swallows every failure, so a missing, corrupt or
        /// foreign-user file leaves the in-memory values unchanged. When the buffer is null nothing
        /// is touched.
        /// </summary>
        private static async Task LoadUserFromCacheAsync()
        {
            try
            {
                await Task.Run(async () =>
                {
                    IBuffer buffer = await Utility.LoadBufferAsync(ApplicationData.Current.LocalFolder, OAuthFile);

                    if (buffer != null)
                    {
                        DataProtectionProvider provider = new DataProtectionProvider();

                        IBuffer outputBuffer = await provider.UnprotectAsync(buffer);

                        string oauth = CryptographicBuffer.ConvertBinaryToString(BinaryStringEncoding.Utf8, outputBuffer);

                        XmlDocument doc = new XmlDocument();

                        doc.LoadXml(oauth);

                        var user = doc.DocumentElement;

                        var userNode = user.SelectSingleNode("User");

                        if (userNode != null)
                        {
                            var id = userNode.InnerText;

                            if (!string.IsNullOrWhiteSpace(id))
                            {
                                // An absent or blank User element keeps the current _CachedUserId
                                // rather than clearing it.
                                _CachedUserId = id;
                            }
                        }
                        // UserList is replaced by the file's pairs in file order, which the saver
                        // writes most recent first.
                        if (UserList == null)
                        {
                            UserList = new List<KeyValuePair<string, string>>();
                        }
                        else
                        {
                            UserList.Clear();
                        }
                        foreach (XmlNode account in user.SelectNodes("ComboUser"))
                        {
                            var name = account.Attributes.GetNamedItem("account").InnerText;
                            var password = account.Attributes.GetNamedItem("psd").InnerText;
                            UserList.Add(new KeyValuePair<string, string>(name, password));
                        }
                    }
                }).ConfigureAwait(false);

            }
            catch
            {

            }
        }

        /// <summary>
        /// Removes only the file; _CachedUserId, UserList and _CacheIsLoaded keep their in-memory
        /// values.
        /// </summary>
        public static IAsyncAction DeleteUserIntoCacheAsync()
        {
            return Task.Run(async () =>
            {
                try
                {
                    var file = await ApplicationData.Current.LocalFolder.TryGetItemAsync(OAuthFile);
                    if (file is StorageFile)
                    {
                        await (file as StorageFile).DeleteAsync();
                    }
                }
                catch
                {

                }
            }).AsAsyncAction();
        }

        /// <summary>
        /// Keeps a most-recent-first list of at most three entries, matched by exact account.
        /// Example: [A,B,C] with B gives [B,A,C]; [A,B,C] with a new D gives [D,A,B,C] and is
        /// trimmed to [D,A,B].
        /// </summary>
        private static void SetUserAccountPsd(string account, string psd)
        {
            if (UserList == null)
            {
                UserList = new List<KeyValuePair<string, string>>();
            }
            if (UserList.Exists(p => p.Key == account))
            {
                UserList.Remove(UserList.First(p => p.Key == account));
            }
            UserList.Insert(0, new KeyValuePair<string, string>(account, psd));
            if (UserList.Count > 3)
                UserList.RemoveRange(3, UserList.Count - 3);
        }

        /// <summary>
        /// Account and password set outside this class; the pair is stored on the next save of the
        /// cache.
        /// </summary>
        internal static string TempAccount { get; set; }
        internal static string TempPsd { get; set; }
        internal static List<KeyValuePair<string, string>> UserList { get; set; }

        #endregion
    }
}
