/*
 * Hosts the game page in the web view and acts as its bridge. The page sends script notifications
 * that start sign-in, show an ad through the showAdvertisement delegate, or open the store, and
 * results go back by calling the page's MG_CallBack and MG_PayBack functions. LoadCommand must run
 * before Show and before the control loads, because Show adds the control to the container
 * LoadCommand chose and the Loaded handler navigates to the URI it stored. Each instance also
 * listens to PaymentManager2 asset changes.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using SeldaLor.Bubble;
using SeldaLor.Model;
using SeldaLor.Payment;
using SeldaLor.Tools;
using SeldaLor.User;
using SeldaLor.Utilities;
using Newtonsoft.Json;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;

namespace SeldaLor.Game
{
    internal sealed partial class H5 : UserControl
    {
        /// <summary>
        /// Panel that Show adds the control to; it is cleared when adding reports no change.
        /// </summary>
        private object _popupContainer;
        private Uri _h5Uri;
        internal delegate void ShowAdvertisementHandler();

        internal ShowAdvertisementHandler showAdvertisement;

        public H5()
        {
            InitializeComponent();

            Loaded += H5_Loaded;
            Unloaded += (sender, e) => PaymentManager2.AssetsChanged -= PaymentManager_AssetsChanged;

            PaymentManager2.AssetsChanged += PaymentManager_AssetsChanged;
        }

        private async void PaymentManager_AssetsChanged(object sender, AssetsChangedEventArgs2 e)
        {
            // The assets go out as a single JSON string argument, so MG_PayBack receives one
            // parameter to parse.
            var json = JsonConvert.SerializeObject(e.Assets);

            var arguments = new[] {json};
            try
            {
                await webview.InvokeScriptAsync("MG_PayBack", arguments);
            }
            catch (Exception exception)
            {
                ExceptionHelper.ShowError("回调游戏出现异常", exception);
            }
        }

        private void H5_Loaded(object sender, RoutedEventArgs e)
        {
            // Unloaded let the static assets event go; loaded again, the game takes it anew, once.
            PaymentManager2.AssetsChanged -= PaymentManager_AssetsChanged;
            PaymentManager2.AssetsChanged += PaymentManager_AssetsChanged;
            webview.Navigate(_h5Uri);
        }

        private async void ShowLogin()
        {
            await AuthenticationManager2.AuthenticateAsync(new AuthenticationNavigationCommand2 {ParentContainer = grid});

            var account = string.Empty;
            var id = string.Empty;
            var token = string.Empty;

            if (AuthenticationManager2.UserProfile != null)
            {
                // Each profile field falls back to an empty string when null or empty, so the page
                // always gets three strings in the order account, id, token.
                account = string.IsNullOrEmpty(AuthenticationManager2.UserProfile.Account) ? account : AuthenticationManager2.UserProfile.Account;
                id = string.IsNullOrEmpty(AuthenticationManager2.UserProfile.Id) ? id : AuthenticationManager2.UserProfile.Id;
                token = string.IsNullOrEmpty(AuthenticationManager2.UserProfile.Token) ? token : AuthenticationManager2.UserProfile.Token;
            }

            var arguments = new[] {account, id, token};
            try
            {

                await webview.InvokeScriptAsync("MG_CallBack", arguments);
            }
            catch (Exception e)
            {
                await ExceptionHelper.ShowError("H5的js有问题", e);
            }
            // Runs after the callback whether or not the script call failed.
            BubbleManager.ShowBubble();
        }

        internal void LoadCommand(INavigationCommand command, bool withContainer, string uri)
        {
            // Only the first URI is kept, and later calls leave the original address in place.
            if (_h5Uri == null)
            {
                _h5Uri = new Uri(uri);
            }

            if (withContainer)
            {
                if (command.ParentContainer == null)
                    _popupContainer = VisualTreeExtensions.GetRoot();
                else
                    _popupContainer = command.ParentContainer;
            }
        }

        internal bool Show()
        {
            if (_popupContainer != null)
            {
                // A span this large covers every row and column of a grid container, and the
                // z-index puts the control above siblings with lower values.
                Grid.SetRowSpan(this, 32760);
                Grid.SetColumnSpan(this, 32760);
                Canvas.SetZIndex(this, 32760);

                var changed = _popupContainer.AddOrRemoveChild(this, false);
                if (changed)
                {
                    return true;
                }

                _popupContainer = null;
                return false;
            }
            return false;
        }

        private void webview_ScriptNotify(object sender, NotifyEventArgs e)
        {
            var command = e.Value;
            // Plain "login" and "advertisement" are checked first, and any other value is read as
            // a JSON purchase request.
            if (command == "login")
            {
                ShowLogin();
                return;
            }
            else if (command == "advertisement")
            {
                showAdvertisement();
                return;
            }

            CommandModel model = null;
            try
            {
                model = JsonConvert.DeserializeObject<CommandModel>(command);
            }
            catch (JsonException)
            {
            }
            // A JSON null, or text that is not JSON, yields no model, and the notification is
            // ignored.
            if (model == null)
            {
                return;
            }

            // Purchases from the page always request one item, shown in-app in the same container
            // as the game.
            var storeCommand = new StoreNavigationCommand2
            {
                Type = DisplayLocation.InApp,
                Comment = model.Comment,
                DigitalGoodsKey = model.DigitalGoodsKey,
                CallbackId = model.CallbackId,
                DigitalGoodsCount = 1,
                ParentContainer = _popupContainer,
                IsOnlyShowMSPay = (model.OnlyMS == "1"),
                PlayerLevel = model.PlayerLevel,
                H5 = true
            };

            PaymentManager2.OpenStore(storeCommand);
        }
    }
}
