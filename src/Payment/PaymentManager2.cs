/*
 * Routes in-game store requests to one of four places: the system browser, a store page in the
 * app's frame, a popup store control, or a payment-channel dialog. OpenStore checks the command,
 * the login token and StoreUri, builds the store address with NavigationCommand.AppendCommand, and
 * makes the routing choice on the main view's UI thread. Static events tell callers about
 * purchases, store closing, mobile payment content and asset changes. Asset changes pass through a
 * shared DataCache first, so listeners only get the assets that cache returns. StoreUri must be
 * set before any store can open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using SeldaLor.Payment.UI;
using SeldaLor.Service;
using SeldaLor.Tools;

namespace SeldaLor.Payment
{
    /// <summary>
    /// 游戏内消费管理器（所有成员都是静态的，用户只可读不可写）
    /// 打开商店前必须先设置<see cref="StoreUri"/>。
    /// </summary>
    public static class PaymentManager2
    {
        /// <summary>
        /// Stays CNY until SetCurrency replaces it, and the value is shared by every caller of this
        /// static class.
        /// </summary>
        private static CurrencyKind _Currency = CurrencyKind.CNY;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static DataCache _Cache = new DataCache();
        internal static CurrencyKind Currency { get { return _Currency; } }

        /// <summary>
        /// 交易成功时发生。
        /// </summary>
        public static event EventHandler<object> Purchased;
        /// <summary>
        /// 商店关闭后发生。
        /// </summary>
        public static event EventHandler<object> StoreClosed;
        /// <summary>
        /// 商品信息更新后发生。
        /// </summary>
        public static event EventHandler<AssetsChangedEventArgs2> AssetsChanged;
        public static event EventHandler<PayingEventArgs> MSPaying;

        internal static void FireMSPayingEvent(string content)
        {
            MSPaying?.Invoke(null, new PayingEventArgs(content));
        }

        internal static void FirePurchasedEvent()
        {
            Purchased?.Invoke(null, null);
        }

        internal static void FireStoreClosedEvent()
        {
            StoreClosed?.Invoke(null, null);
        }

        /// <summary>
        /// Null input is ignored, and no event is raised when the cache's GetDistinct result is
        /// empty. Otherwise AssetsChanged is raised later on the main view's dispatcher, so
        /// handlers run on the UI thread.
        /// </summary>
        internal static void FireAssetsChangedEvent(IList<PaymentAsset> assets)
        {
            if (assets == null) return;
            var newAssets = _Cache.GetDistinct(assets);
            if (newAssets.Count > 0)
            {
                _ = CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                    () => AssetsChanged?.Invoke(null, new AssetsChangedEventArgs2(newAssets)));
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static Uri StoreUri { get; set; }


        /// <summary>
        /// Uses a default command with an in-app display location.
        /// </summary>
        public static void OpenStore()
        {
            var command = new StoreNavigationCommand2();
            command.Type = DisplayLocation.InApp;
            OpenStore(command);
        }

        public static void OpenStore(INavigationCommand command)
        {
            Log.DebugPayment("PaymentManager_OpenStore");
            if (command == null)
            {
                ExceptionHelper.ShowErrorAndDebug("command is null");
                return;
            }
            command = (command as StoreNavigationCommand)?.Body ?? command;
            Log.DebugPayment(command.ToString());
            
            // With an invalid token, a reconnect is started and the request is dropped rather than
            // queued, so the caller must open the store again later.
            if (!ApplicationManager2.TokenIsValid)
            {
                ApplicationManager2.Retry();
                ExceptionHelper.ShowErrorAndDebug("Token无效，重新连接");
                return;
            }
            if (StoreUri == null)
            {
                ExceptionHelper.ShowErrorAndDebug("storeuri is null");
                return;
            }
            var uri = NavigationCommand.AppendCommand(StoreUri, command);
            Log.DebugPayment(uri.ToString());
            // The dispatch is not awaited, so OpenStore returns before the store or dialog
            // appears.
            _ = CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                () =>
                {
                    var storeCommand = command as StoreNavigationCommand2;
                    // A player level of zero on either side leaves the flag as it is. For example,
                    // a command level of 3 against an app level of 5 gives 3 < 5, so only the
                    // mobile payment option is shown.
                    if (!storeCommand.IsOnlyShowMSPay && ApplicationManager2.Info.PlayerLevel != 0 && storeCommand.PlayerLevel != 0)
                    {
                        storeCommand.IsOnlyShowMSPay = storeCommand.PlayerLevel < ApplicationManager2.Info.PlayerLevel;
                    }
                    Log.DebugPayment(storeCommand.IsOnlyShowMSPay.ToString(), uri.ToString());
                    // An address with a goods key goes straight to the payment-channel dialog
                    // rather than the store.
                    if (storeCommand.IsOnlyShowMSPay && uri.ToString().Contains("goodskey"))
                    {
                        OpenPayChannel(command, uri, true);
                        return;
                    }

                    // In-system commands open the browser even when the address has a goods key.
                    // Other types open the payment dialog for goods keys and the in-app store
                    // otherwise.
                    switch (command.Type)
                    {
                        case DisplayLocation.InSystem:
                            OpenStoreInBrowser(uri);
                            break;
                        default:
                            if (uri.ToString().Contains("goodskey"))
                            {
                                OpenPayChannel(command, uri, false);
                                return;
                            }
                            else
                            {
                                OpenStoreInApp(command, uri);
                            }
                            break;
                    }

                    // Reached only on the browser and in-app store paths, because both
                    // payment-dialog branches return first.
                    Log.UploadPayment();
                });
        }

        private static void OpenStoreInBrowser(Uri uri)
        {
            try
            {
                // The launch result is not awaited.
                _ = Launcher.LaunchUriAsync(uri);
            }
            catch (Exception ex)
            {
                ExceptionHelper.ShowError("PaymentManager_OpenStoreInIE", ex);
                return;
            }
        }

        /// <summary>
        /// Falls back step by step. With no current window it opens the browser. Otherwise it uses
        /// the command's container when that is a Frame, or the window's content frame when no
        /// container is given. If there is still no frame, it shows a standalone StoreControl. A
        /// container that exists but is not a Frame therefore leads to the popup.
        /// </summary>
        private static void OpenStoreInApp(INavigationCommand command, Uri uri)
        {
            try
            {
                if (Window.Current == null)
                {
                    Log.DebugPayment("Windows.UI.Xaml.Window.Current is null", uri.ToString());
                    OpenStoreInBrowser(uri);
                    return;
                }
                //拿到Frame，即APP主页的Frame
                var frame = command.ParentContainer as Frame;
                if (frame == null && command.ParentContainer == null)
                {
                    Log.DebugPayment("frame and container is null");
                    frame = Window.Current.Content as Frame;
                }
                if (frame == null)
                {
                    Log.DebugPayment("frame is null");
                    //local store
                    var store = new StoreControl();
                    store.LoadCommand(command, true);
                    store.Show(uri);
                    return;
                }
                Log.DebugPayment("打开商城", uri.ToString(), command.ToString());
                // The command and the address travel to StorePage together as one
                // SecurityNavigation parameter.
                frame.Navigate(typeof(StorePage), new SecurityNavigation(command, uri));
            
            }
            catch (Exception ex)
            {
                ExceptionHelper.ShowError("PaymentManager_OpenStoreInApp", ex);
                return;
            }
        }

        internal static void SetCurrency(CurrencyKind value)
        {
            _Currency = value;
        }
        internal static bool RemoveCache(string assetId)
        {
            return _Cache.Remove(assetId);
        }

        /// <summary>
        /// 强制更新所有的资产信息。
        /// 该操作会检查cache的信息日期，如果有更新就触发<see cref="AssetsChanged"/>。
        /// </summary>
        /// <returns>如果有资产信息更新，会返回true</returns>
        public static IAsyncOperation<bool> UpdateAssetsAsync()
        {
            // Runs on the thread pool. It returns true whenever the service completes with at
            // least one asset, even if the cache filters all of them out and no event follows.
            return Task.Run<bool>(async () =>
            {
                AssetsAsyncResult result = await new AssetService().UpdateAssetsAsync();
                if (result.IsCompleted && result.Assets.Count > 0)
                {
                    FireAssetsChangedEvent(result.Assets);
                    return true;
                }
                return false;
            }).AsAsyncOperation<bool>();
        }

        private static void OpenPayChannel(INavigationCommand command, Uri uri, bool isOnlyShowMSPay)
        {
            // Each call creates a new dialog and passes on whether only mobile payment should be
            // offered.
            PayChannel channel = new PayChannel();
            channel.Show(command, uri, isOnlyShowMSPay);
        }
    }
}
