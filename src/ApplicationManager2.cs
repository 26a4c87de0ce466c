/*
 * Runs game-side setup, push toasts, purchase reporting and store rating requests from one static
 * hub. SetupAsync registers resume and network-change handlers once and computes the storage root,
 * then runs SetupCore on a worker thread. SetupCore opens a push channel, sends the app key and
 * channel URI to the initialization service, and on a completed result fires asset and ad-reward
 * events and fetches ad tasks. The flags _IsProcessing and _IsRegistered and the Token gate later
 * calls: Retry reruns setup only while no token exists and no setup is running, WaitTokenAsync
 * polls _IsProcessing, and both rating methods do nothing without a token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.Networking.PushNotifications;
using Windows.Networking.Connectivity;
using Windows.System.Profile;
using Windows.UI.Core;
using Windows.UI.Notifications;
using Windows.Services.Store;
using SeldaLor.Advertising;
using SeldaLor.SeldaLorEvent;
using SeldaLor.Payment;
using SeldaLor.Service;
using SeldaLor.Service.Http;
using SeldaLor.Tools;
using SeldaLor.User;
using SeldaLor.Utilities;
using Newtonsoft.Json;


namespace SeldaLor
{
    internal static class ApplicationManager2
    {
        #region Setup
        /// <summary>
        /// Holds the app key assigned in SetupCore; Retry reads it to decide whether setup was ever
        /// attempted, and uploads send it to the backend.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static AppInformation2 _Info = new AppInformation2();
        /// <summary>
        /// True from the start of SetupCore's worker until the initialization call returns; Retry
        /// refuses to start while it is set, and WaitTokenAsync polls it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static bool _IsProcessing = false;
        /// <summary>
        /// Keeps the resume and network handlers from being attached more than once when SetupAsync
        /// is called repeatedly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static bool _IsRegistered = false;
        public static AppInformation2 Info { get { return _Info; } }
        /// <summary>
        /// Success is judged only by a non-empty Token, not by the result SetupCore returns.
        /// </summary>
        public static bool SetupCompletedSuccessfully { get { return TokenIsValid; } }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static string Token { get; set; }

        internal static string Debug { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static bool TokenIsValid { get { return !string.IsNullOrEmpty(Token); } }

        /// <summary>
        /// Enables the shared SDK capacity.
        /// </summary>
        /// <param name="appKey">appKey of the app</param>
        public static IAsyncOperation<IAsyncResult> SetupAsync(string appKey)
        {
            Log.Debug("开始初始化");

            // Handlers are attached before setup runs, so a setup that ends without a token can be
            // rerun on the next resume or network change.
            RegisterEvent();

            InitPath();

            ManifestCapabilities.ValidateCapabilitiesAsync();

            DeviceInfo.InitialScreenInfo();

            // The returned task completes when SetupCore's inner task does. An invalid key throws
            // inside this lambda, so it reaches the caller as a faulted operation rather than a
            // direct exception.
            return Task.Run<IAsyncResult>(async () =>
            {
                return await SetupCore(appKey);
            }).AsAsyncOperation<IAsyncResult>();
        }

        private static void InitPath()
        {
            //直接喂给UrlInvariant.UwpFolderPath会不准确，接下来需要格式化
            string folderPath = Windows.Storage.ApplicationData.Current.LocalFolder.Path;
            // With a LocalFolder path such as C:\A\Packages\Pkg\LocalState, this keeps
            // C:\A\Packages\Pkg.
            string tempPath = folderPath.Substring(0, folderPath.LastIndexOf("\\"));
            // Continuing the example, this yields C:\A\Packages\{0}: the last segment is dropped,
            // the trailing backslash is kept, and {0} is a format placeholder for a folder name.
            UrlInvariant.UwpFolderPath = tempPath.Substring(0, tempPath.LastIndexOf("\\") + 1) + "{0}";
        }

        private static void PushNotificationChannel_PushNotificationReceived(PushNotificationChannel sender, PushNotificationReceivedEventArgs args)
        {
            // Only toasts are shown again while the app runs; all other push types are ignored by
            // this handler.
            if (args.NotificationType == PushNotificationType.Toast)
            {
                ToastNotifier toastNotifier = ToastNotificationManager.CreateToastNotifier();
                toastNotifier.Show(args.ToastNotification);
            }
        }
        #endregion


        /// <summary>
        /// 支付上传方法
        /// </summary>
        /// <param name="price">价格</param>
        /// <param name="productId">商品Id</param>
        /// <param name="productType">商品类型，1：道具 2：皮肤</param>
        public static IAsyncOperation<IAsyncResult> UploadMSPayAsync(string price, string productId, string productType)
        {
            // The first character picks the currency. "￥6" becomes CNY with price "6", and "$0.99"
            // becomes USD with "0.99". Any other prefix leaves the code empty and the price
            // unchanged. An empty price makes Substring throw before any task starts.
            string currencyCode = "";
            if (price.Substring(0, 1) == "￥")
            {
                currencyCode = "CNY";
                price = price.Substring(1);
            }
            else if (price.Substring(0, 1) == "$")
            {
                currencyCode = "USD";
                price = price.Substring(1);
            }

            return Task.Run<IAsyncResult>(async () =>
            {
                HttpRequestData requestData = new HttpRequestData(UrlInvariant.UploadMSPayUrl);
                requestData.HttpArgs.Add(new HttpArg("appkey", Info.Key));
                requestData.HttpArgs.Add(new HttpArg("currencyCode", currencyCode));
                requestData.HttpArgs.Add(new HttpArg("price", price));
                requestData.HttpArgs.Add(new HttpArg("productId", productId));
                requestData.HttpArgs.Add(new HttpArg("productType", productType));
                requestData.HttpArgs.Add(new HttpArg("userId", AuthenticationManager2.CachedUserId));
                HttpXmlRequest<IAsyncResult> request = new HttpXmlRequest<IAsyncResult>(requestData);
                return await request.RequestAsync(XmlParser.ParseNullResult);
            }).AsAsyncOperation<IAsyncResult>();
        }

        internal static Task<IAsyncResult> SetupCore(string appKey)
        {
            // This check runs synchronously, before the worker starts, so a null, empty or blank
            // key throws to whoever called SetupCore.
            if (string.IsNullOrWhiteSpace(appKey))
            {
                ExceptionHelper.ShowErrorAndDebug("appKey must not be null");
                throw new System.ArgumentException("appKey must not be null, empty, or consists only of white-space characters.", "appKey");
            }

            return Task.Run<IAsyncResult>(async () =>
            {
                _IsProcessing = true;
                _Info.Key = appKey;
                
                InitializationService service = new InitializationService();
                
                string channelUri = String.Empty;
                // A failed channel request is only reported. Initialization still proceeds with an
                // empty channel URI, so setup can complete without push support.
                try
                {
                    //获取通道URI
                    PushNotificationChannel channel = await PushNotificationChannelManager.CreatePushNotificationChannelForApplicationAsync();
                    channelUri = channel.Uri;
                    //处理应用处于运行状态下接收到透传消息的情况
                    channel.PushNotificationReceived += PushNotificationChannel_PushNotificationReceived;
                }
                catch (Exception ex)
                {
                    ExceptionHelper.ShowError("未获得推送信息", ex);
                }

                InitAsyncResult result = await service.InitializeAsync(appKey, channelUri);
                
                Log.Debug(result.ToString());

                // The flag is cleared before events fire, so Retry and WaitTokenAsync see setup as
                // finished even if the result failed.
                _IsProcessing = false;

                if (result.IsCompleted)
                {
                    // Null or empty lists fire nothing, so listeners see only real asset or reward
                    // changes.
                    if (result.Assets != null && result.Assets.Count > 0)
                    {
                        PaymentManager2.FireAssetsChangedEvent(result.Assets);
                    }
                    if (result.AdRewards != null && result.AdRewards.Count > 0)
                    {
                        AdvertisingManager2.FireAdRewardsChangedEvent(result.AdRewards);
                    }

                    AdvertisingManager2.GetAdTasksAsync();//获取广告任务清单
                    AdvertisingManager2.ScanTasksAsync(null);
                }

                // Logs are uploaded after every run, whether or not initialization completed.
                Log.Upload();//每次初始化时都上传积累的日志

                return result;
            });
        }

        internal static Task WaitTokenAsync()
        {
            return Task.Run(() =>
            {
                // Returns at once when a token already exists or when no setup is running.
                if (!string.IsNullOrEmpty(Token))
                {
                    return;
                }
                if (!_IsProcessing)
                {
                    return;
                }

                // Polls once a second while setup runs. After 300 waits, total reaches 300000 ms
                // and the loop gives up. It blocks a pool thread and does not report whether a
                // token arrived.
                const int interval = 1000;
                const int timeout = 5 * 60 * 1000;

                int total = 0;
                while (_IsProcessing)
                {
                    total += interval;
                    Task.Delay(interval).Wait();
                    if (total>=timeout)
                    {
                        break;
                    }
                }
                return;
            });
        }

        #region APP Retry
        /// <summary>
        /// Being async void, it gives its callers (the resume and network event handlers) nothing
        /// to await. It runs only when no token exists, a key was stored by an earlier setup, and
        /// no setup is in progress.
        /// </summary>
        internal static async void Retry()
        {
            if (!TokenIsValid && !string.IsNullOrWhiteSpace(_Info.Key) && !_IsProcessing)
            {
                if (await DetectNetworkAsync())
                {
                    // Setup is started and not awaited, so Retry returns while SetupCore is still
                    // running.
                    SetupCore(_Info.Key);
                }
                else
                {
                    await ExceptionHelper.ShowErrorAndDebug("网络连接不可用！");
                }
            }
        }

        #endregion

        private static void RegisterEvent()
        {
            if (_IsRegistered)
            {
                return;
            }
            CoreApplication.Resuming += OnResuming;
            NetworkInformation.NetworkStatusChanged += OnNetworkStatusChanged;
            _IsRegistered = true;
        }

        private static void OnNetworkStatusChanged(object sender)
        {
            Retry();
        }

        private static Task<bool> DetectNetworkAsync()
        {
            return Task.Run<bool>(() => Utility.IsNetworkAvailable());
        }

        //When app is from suspending mode to Resuming mode
        internal static void OnResuming(object sender, Object args)
        {
            // Order matters here: the sign and authentication state are reset before Retry, and
            // the refreshes below run only if a token already exists. After a token-less resume
            // they are skipped, and SetupCore's own success path fetches ad tasks instead.
            DeviceInfo.DiscardSign();

            AuthenticationManager2.Resuming();

            Retry();

            if(TokenIsValid)
            {
                AdvertisingManager2.GetAdTasksAsync();//获取广告任务清单
                AdvertisingManager2.ScanTasksAsync(null);
                PaymentManager2.UpdateAssetsAsync();
            }
        }

        /// <summary>
        /// 好评Event
        /// </summary>
        public static event EventHandler<RatingReviewEventArgs> RatingReviewEvents;

        /// <summary>
        /// 显示Rating Review
        /// </summary>
        public static void ShowRatingReview()
        {
            Log.Debug("开始调用好评接口");
            try
            {
                if (Token != null && Token != "")
                {
                    // The store request is dispatched to the main view's UI thread and not
                    // awaited. The method returns, and uploads logs, before the rating dialog
                    // finishes; the outer try covers the scheduling, the inner one the request.
                    Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                    {
                        try
                        {
                            var storeContext = StoreContext.GetDefault();
                            StoreSendRequestResult result = await StoreRequestHelper.SendRequestAsync(storeContext, 16, String.Empty);
                            if (result.ExtendedError == null)
                            {
                                if (result.Response != null)
                                {
                                    // Success is inferred from the raw response text containing both
                                    // "success" and "status", not from parsed fields.
                                    if (result.Response.Contains("success") && result.Response.Contains("status"))
                                    {
                                        Log.Debug(Info.Key + "<>" + AuthenticationManager2.UserProfile.Id);
                                        Dictionary<string, string> parameters = new Dictionary<string, string>
                                    {
                                        { "token", Token }, { "appkey", Info.Key }, { "customerkey", AuthenticationManager2.UserProfile.Id }
                                    };
                                        // The backend is told about the rating before the event fires,
                                        // and the event is raised with a null sender.
                                        await HttpPost.PostAsync(UrlInvariant.RatingReviewUrl, parameters);
                                        RatingReviewEvents?.Invoke(null, new RatingReviewEventArgs("success", Token, Info.Key, AuthenticationManager2.UserProfile.Id));
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            await ExceptionHelper.ShowError("好评时出现异常", ex);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.ShowError("好评时出现异常", ex);
            }
            Log.Upload();
        }

        /// <summary>
        /// 询问是否进行过好评
        /// </summary>
        public static bool IsRatingReview()
        {
            try
            {
                if (Token != null && Token != "")
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>{
                            { "token", Token }, { "appkey", Info.Key }, { "customerkey", AuthenticationManager2.UserProfile.Id }
                        };
                    // A blocking HTTP call, so the calling thread waits for the backend.
                    string result = HttpPost.Post(UrlInvariant.IsRatingReviewUrl, parameters);
                    if (result != null)
                    {
                        // The response is read as a count. "0" gives false and "2" gives true.
                        // Non-numeric text throws FormatException, which the catch below turns
                        // into false.
                        if (int.Parse(result) > 0)
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.ShowError("读取玩家是否进行过好评时出现异常", ex);
            }

            // A missing token, a null response, a zero count or any exception all yield false.
            return false;
        }
    }
}
