/*
 * Shows a popup of payment-method buttons for one goods item, then sends the chosen method either
 * to an in-app store purchase or to a payment page. Show reads the goodskey from the request URI,
 * attaches the control to a container and starts Init, which fetches the channel list through
 * AssetService and fills up to twelve buttons on the UI dispatcher. Button_Click reads the
 * PayMethodMode kept in the clicked button's Tag, closes the popup, and calls MSPaying for type
 * "S" or Navigate for any other type. MSPaying creates an order, runs the CurrentApp purchase,
 * reports fulfillment and raises the assets-changed event through PaymentManager2. The fields that
 * Show sets are read by all later handlers, so Show must run first.
 */
#pragma warning disable  CS1998,ccols

using System;
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Store;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using SeldaLor.Service;
using SeldaLor.Tools;
using Newtonsoft.Json;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;
using Windows.UI.Xaml.Navigation;
using SeldaLor.Utilities;

namespace SeldaLor.Payment.UI
{
    sealed partial class PayChannel : UserControl
    {
        /// <summary>
        /// Container that holds this control while it is shown. It is null when the control is not
        /// attached, and Close resets it to null after removing the control.
        /// </summary>
        Object _PopupContainer;
        /// <summary>
        /// Request URI given to Show. Its OriginalString is the base that Button_Click and MSPaying
        /// append payment query parameters to.
        /// </summary>
        Uri uri;
        OneGoodMode good;
        /// <summary>
        /// Value of the goodskey query parameter. It stays empty until Show parses it.
        /// </summary>
        string goodsKey = "";
        INavigationCommand navigationCommand;
        /// <summary>
        /// Static, so every instance shares it. Each MSPaying call overwrites it with that call's
        /// order result, and the purchase flow writes the store TransactionId back into it.
        /// </summary>
        internal static MSPaymentMode MSPayResult;
        String comment;
        /// <summary>
        /// Copied from the command in Show. Navigate uses it to decide whether the frame comes from
        /// the original command's container.
        /// </summary>
        bool H5;

        internal PayChannel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// async void, so callers cannot await it. Failures are reported only through the catch
        /// below. The button updates are posted to the main view's dispatcher because XAML controls
        /// can only be changed on the UI thread.
        /// </summary>
        async void Init()
        {
            Log.DebugPayment("PayChannel_Init");
            try
            {
                AssetService assetService = new AssetService();
                var result = await assetService.GetPayChannelAsync(goodsKey);
                Log.DebugPayment(result.ToString());
                await CoreApplication.MainView.CoreWindow.Dispatcher
                    .RunAsync(CoreDispatcherPriority.Normal, () => {
                        // The "as" cast gives null when the service returns any other type.
                        good = result as OneGoodMode;
                        PayMethodMode InitMode = new PayMethodMode();
                        // InitMode is the fallback "other payment" entry. Its icon is the server's
                        // OtherPaymentUrl when that is non-empty, otherwise one of two fixed
                        // images chosen by whether the UI language contains "zh".
                        if (good.OtherPaymentUrl != null && good.OtherPaymentUrl != "")
                        {
                            InitMode.Icon = good.OtherPaymentUrl;
                        }
                        else
                        {
                            //获取语言
                            Log.DebugPayment(DeviceInfo.Info.UILanguage);
                            InitMode.Icon = DeviceInfo.Info.UILanguage.Contains("zh") ? "https://pic.example/images/server/payment/sdk_payments.png" : "https://pic.example/images/server/payment/sdk_paymentwall.png";
                        }
                        // A zero OtherPaymentNum from the server means the default of 6. The value
                        // caps how many PayMethods entries get their own button and marks the slot
                        // that the fallback entry may take.
                        int otherPaymentNum = 6;
                        if (good.OtherPaymentNum != 0)
                        {
                            otherPaymentNum = good.OtherPaymentNum;
                        }
                        Log.DebugPayment(good.PayMethods.Count.ToString());
                        txtPayNum.Text = good.Price;
                        //设置支付方式
                        if (good.PayMethods.Count >= 1 && otherPaymentNum >= 1)
                        {
                            btn1.Visibility = Visibility.Visible;
                            btn1.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[0].Icon)) };
                            btn1.Tag = good.PayMethods[0];
                        }
                        if (good.PayMethods.Count >= 2 && otherPaymentNum >= 2)
                        {
                            btn2.Visibility = Visibility.Visible;
                            btn2.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[1].Icon)) };
                            btn2.Tag = good.PayMethods[1];
                        }
                        if (good.PayMethods.Count >= 3 && otherPaymentNum >= 3)
                        {
                            grid3.Visibility = Visibility.Visible;
                            btn3.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[2].Icon)) };
                            btn3.Tag = good.PayMethods[2];
                        }
                        if (good.PayMethods.Count >= 4 && otherPaymentNum >= 4)
                        {
                            grid4.Visibility = Visibility.Visible;
                            btn4.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[3].Icon)) };
                            btn4.Tag = good.PayMethods[3];
                        }
                        if (good.PayMethods.Count >= 5 && otherPaymentNum >= 5)
                        {
                            grid5.Visibility = Visibility.Visible;
                            btn5.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[4].Icon)) };
                            btn5.Tag = good.PayMethods[4];
                        }
                        if (good.PayMethods.Count >= 6 && otherPaymentNum >= 6)
                        {
                            grid6.Visibility = Visibility.Visible;
                            btn6.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[5].Icon)) };
                            btn6.Tag = good.PayMethods[5];
                        }
                        if (good.PayMethods.Count >= 7 && otherPaymentNum >= 7)
                        {
                            grid7.Visibility = Visibility.Visible;
                            btn7.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[6].Icon)) };
                            btn7.Tag = good.PayMethods[6];
                        }
                        if (good.PayMethods.Count >= 8 && otherPaymentNum >= 8)
                        {
                            grid8.Visibility = Visibility.Visible;
                            btn8.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[7].Icon)) };
                            btn8.Tag = good.PayMethods[7];
                        }
                        if (good.PayMethods.Count >= 9 && otherPaymentNum >= 9)
                        {
                            grid9.Visibility = Visibility.Visible;
                            btn9.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[8].Icon)) };
                            btn9.Tag = good.PayMethods[8];
                        }
                        if (good.PayMethods.Count >= 10 && otherPaymentNum >= 10)
                        {
                            grid10.Visibility = Visibility.Visible;
                            btn10.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[9].Icon)) };
                            btn10.Tag = good.PayMethods[9];
                        }
                        if (good.PayMethods.Count >= 11 && otherPaymentNum >= 11)
                        {
                            grid11.Visibility = Visibility.Visible;
                            btn11.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[10].Icon)) };
                            btn11.Tag = good.PayMethods[10];
                        }
                        if (good.PayMethods.Count >= 12 && otherPaymentNum >= 12)
                        {
                            grid12.Visibility = Visibility.Visible;
                            btn12.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(good.PayMethods[11].Icon)) };
                            btn12.Tag = good.PayMethods[11];
                        }
                        // Second pass: when there are more methods than otherPaymentNum, the last
                        // allowed slot is overwritten with InitMode. Example: 8 methods with
                        // otherPaymentNum 6 puts InitMode in slot 6, so methods 5 to 7 get no
                        // button. Exactly 6 methods leaves all six showing. An otherPaymentNum
                        // above 12 matches no slot, so no fallback is shown.
                        if (otherPaymentNum == 1 && good.PayMethods.Count > 1)
                        {
                            btn1.Visibility = Visibility.Visible;
                            btn1.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn1.Tag = InitMode;
                        }
                        if (otherPaymentNum == 2 && good.PayMethods.Count > 2)
                        {
                            btn2.Visibility = Visibility.Visible;
                            btn2.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn2.Tag = InitMode;
                        }
                        if (otherPaymentNum == 3 && good.PayMethods.Count > 3)
                        {
                            grid3.Visibility = Visibility.Visible;
                            btn3.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn3.Tag = InitMode;
                        }
                        if (otherPaymentNum == 4 && good.PayMethods.Count > 4)
                        {
                            grid4.Visibility = Visibility.Visible;
                            btn4.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn4.Tag = InitMode;
                        }
                        if (otherPaymentNum == 5 && good.PayMethods.Count > 5)
                        {
                            grid5.Visibility = Visibility.Visible;
                            btn5.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn5.Tag = InitMode;
                        }
                        if (otherPaymentNum == 6 && good.PayMethods.Count > 6)
                        {
                            grid6.Visibility = Visibility.Visible;
                            btn6.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn6.Tag = InitMode;
                        }
                        if (otherPaymentNum == 7 && good.PayMethods.Count > 7)
                        {
                            grid7.Visibility = Visibility.Visible;
                            btn7.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn7.Tag = InitMode;
                        }
                        if (otherPaymentNum == 8 && good.PayMethods.Count > 8)
                        {
                            grid8.Visibility = Visibility.Visible;
                            btn8.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn8.Tag = InitMode;
                        }
                        if (otherPaymentNum == 9 && good.PayMethods.Count > 9)
                        {
                            grid9.Visibility = Visibility.Visible;
                            btn9.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn9.Tag = InitMode;
                        }
                        if (otherPaymentNum == 10 && good.PayMethods.Count > 10)
                        {
                            grid10.Visibility = Visibility.Visible;
                            btn10.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn10.Tag = InitMode;
                        }
                        if (otherPaymentNum == 11 && good.PayMethods.Count > 11)
                        {
                            grid11.Visibility = Visibility.Visible;
                            btn11.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn11.Tag = InitMode;
                        }
                        if (otherPaymentNum == 12 && good.PayMethods.Count > 12)
                        {
                            grid12.Visibility = Visibility.Visible;
                            btn12.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(InitMode.Icon)) };
                            btn12.Tag = InitMode;
                        }
                        Log.DebugPayment("PayChannel_Init_End");
                    });
            }
            catch (Exception ex) {
                ExceptionHelper.ShowError("PayChannel_Show", ex);
            }
        }

        /// <summary>
        /// Returns true once the popup is attached, or right away when only store payment is
        /// wanted. The goodskey lookup splits the query on '&amp;' and Single needs exactly one
        /// segment containing "goodskey". Zero or several matches throw, are caught, and give
        /// false. The value is whatever follows the first '='.
        /// </summary>
        internal bool Show(INavigationCommand command, Uri _uri, bool isOnlyShowMSPay)
        {
            try {
                Log.DebugPayment("PayChannel_Show", command.ToString(), _uri.ToString(), isOnlyShowMSPay.ToString());
                navigationCommand = command;
                comment = command.Comment;
                uri = _uri;
                H5 = command.H5;
                goodsKey = _uri.Query.Split('&').Single(p => p.Contains("goodskey")).Split('=')[1];
                Log.DebugPayment(goodsKey);
                // This path skips the container and Init. _PopupContainer stays unset, so a later
                // Close does nothing.
                if (isOnlyShowMSPay)
                { //仅包含微软支付
                    MSPaying();
                    return true;
                }
                comment = command.Comment;
                if (command.ParentContainer == null)
                {
                    _PopupContainer = VisualTreeExtensions.GetRoot();
                }
                else
                {
                    _PopupContainer = command.ParentContainer;
                }
                if (_PopupContainer != null)
                {
                    Log.DebugPayment(_PopupContainer.ToString());
                    // Spans of 32766 make the control cover every row and column of a Grid parent,
                    // and the same z-index draws it above its siblings.
                    Grid.SetRowSpan(this, 32766);
                    Grid.SetColumnSpan(this, 32766);
                    Canvas.SetZIndex(this, 32766);
                    // AddOrRemoveChild is called with false here and with true in Close. Init
                    // starts only when this call reports success. On failure the container
                    // reference is cleared so Close stays a no-op.
                    if (_PopupContainer.AddOrRemoveChild(this, false)){
                        Init();
                        return true;
                    }else{
                        _PopupContainer = null;
                        ExceptionHelper.ShowErrorAndDebug("_PopupContainer AddOrRemoveChild is error");
                        return false;
                    }
                }else{
                    ExceptionHelper.ShowErrorAndDebug("_PopupContainer is null");
                    return false;
                }
            }
            catch (Exception ex) {
                ExceptionHelper.ShowError("PayChannel_Show", ex);
                return false;
            }
        }

        /// <summary>
        /// Opens the payment page for the chosen method with a fresh StoreNavigationCommand2. For
        /// H5 the frame comes from the original command's container, otherwise from the new
        /// command's container. The window's root Frame is used only when no container object
        /// exists at all. A container that is not a Frame leaves frame null and sends the flow to a
        /// StoreControl.
        /// </summary>
        void Navigate(Uri uri)
        {
            Log.DebugPayment("PayChannel_Navigate");
            var command = new StoreNavigationCommand2 { CanHandleBackRequest = true };
            command.H5 = H5;
            Log.DebugPayment(command.ToString());

            Object frameObject = command.ParentContainer;
            if (H5) {
                frameObject = navigationCommand.ParentContainer;
            }
            var frame = frameObject as Frame;

            // Only the StoreControl path uses this escaped string. The Frame path passes the
            // unescaped uri inside SecurityNavigation.
            var target = Uri.EscapeUriString(uri.OriginalString);
            Log.DebugPayment(target);
            if (frame == null && frameObject == null){
                frame = Window.Current.Content as Frame;
            }
            if (frame == null)
            {
                Log.DebugPayment("frame is null");
                var window = new StoreControl();
                window.LoadCommand(command, true);
                window.Show(new Uri(target, UriKind.RelativeOrAbsolute));
            } else {
                frame.Navigate(typeof(StorePage), new SecurityNavigation(command, uri));
            }
        }

        /// <summary>
        /// Setting the field to null makes repeated calls harmless: a second Close finds null and
        /// returns.
        /// </summary>
        internal void Close()
        {
            if (_PopupContainer != null) {
                _PopupContainer.AddOrRemoveChild(this, true);
                _PopupContainer = null;
            }
        }

        /// <summary>
        /// The Tag was set to a PayMethodMode in Init. Close runs before routing, so the popup is
        /// gone before a purchase or navigation starts. MSPaying is async void and returns at its
        /// first await, so UploadPayment runs without waiting for the purchase to finish.
        /// </summary>
        async void Button_Click(object sender, RoutedEventArgs e)
        {
            Log.DebugPayment("PayChannel_Button_Click");
            var payMethod = (sender as Button).Tag as PayMethodMode;
            Log.DebugPayment(payMethod.ToString());
            string paymentType = payMethod.PaymentType;
            string paymentCode = payMethod.PaymentCode;
            string paymentCountry = payMethod.PaymentCountry;
            Close();
            // Example: a uri ending "?goodskey=a" becomes
            // "...?goodskey=a&paymentType=X&paymentCode=Y&paymentCountry=Z". The values are
            // inserted as they are, not escaped.
            var target = uri.OriginalString + String.Format("&paymentType={0}&paymentCode={1}&paymentCountry={2}", paymentType, paymentCode, paymentCountry);
            Log.DebugPayment(target);
            // Type "S" goes to the store purchase flow, and the built target is not used.
            if (paymentType == "S")
            {//1.5.0为微软商店支付单独处理
                MSPaying();
            } else {
                Navigate(new Uri(target));
            }
            Log.UploadPayment();
        }

        /// <summary>
        /// The closed event is raised before the control is removed from its container.
        /// </summary>
        void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            PaymentManager2.FireStoreClosedEvent();
            Close();
        }

        /// <summary>
        /// Store purchase flow: create a server order, find the matching store listing, buy it,
        /// report delivery to the server and the store, then announce the granted assets. Order
        /// creation happens before the outer try, so a failure there returns without calling
        /// ApplyMSPayCancelAsync.
        /// </summary>
        async void MSPaying()
        {
            Log.DebugMsPay("PayChannel_MSPaying");
            PaymentManager2.FireMSPayingEvent(goodsKey ?? "");
            // Fixed store parameters are appended to the original request URI to form the order
            // request.
            string url = uri.OriginalString + "&paymentType=S&paymentCode=microsoft";
            Log.DebugMsPay(url);
            AssetService assetService = new AssetService();
            try
            {
                var result = await assetService.ApplyMSPayAsync(url, goodsKey);
                PayChannel.MSPayResult = result as MSPaymentMode;
                Log.DebugMsPay(PayChannel.MSPayResult.ToString());
            }
            catch (Exception ex)
            {
                await ExceptionHelper.ShowError("创建订单失败", ex);
                return;
            }
            // Any server answer other than "success" shows its ErrorMsg and stops before the store
            // is contacted.
            if (PayChannel.MSPayResult.Result != "success")
            {
                Log.DebugMsPay("MSPayResult.Result is not success");
                await new MessageDialog(PayChannel.MSPayResult.ErrorMsg).ShowAsync();
                return;
            }
            try
            {
                Log.DebugMsPay(PayChannel.MSPayResult.ProductId);
                var productListings = await CurrentApp.LoadListingInformationAsync();
                // FirstOrDefault over the listing dictionary gives a default pair when nothing
                // matches, so a null Key means the product id is unknown to the store.
                var listing = productListings.ProductListings.FirstOrDefault(p => p.Value.ProductId == PayChannel.MSPayResult.ProductId);
                if (listing.Key == null)
                {
                    await new MessageDialog("No Goods Be Find", "Store Pay").ShowAsync();
                    await Log.Error("ID为" + PayChannel.MSPayResult.ProductId + "的商品，微软商店无效");
                    return;
                }
                var result = await CurrentApp.RequestProductPurchaseAsync(listing.Value.ProductId);
                Log.DebugMsPay(result.Status.ToString());
                // AlreadyPurchased is handled by reporting every unfulfilled consumable as
                // fulfilled and then retrying the purchase once. The status of that retry decides
                // the switch below.
                if (result.Status == ProductPurchaseStatus.AlreadyPurchased)
                {
                    var consumables = await CurrentApp.GetUnfulfilledConsumablesAsync();
                    foreach (var consumable in consumables)
                    {
                        await CurrentApp.ReportConsumableFulfillmentAsync(consumable.ProductId, consumable.TransactionId);
                    }
                    result = await CurrentApp.RequestProductPurchaseAsync(listing.Value.ProductId);
                    Log.DebugMsPay(result.Status.ToString());
                }
                switch (result.Status)
                {
                    // Succeeded and NotFulfilled are both treated as paid. The transaction id is
                    // saved, the server is told, and only then is the store told. A failure in the
                    // store report only shows an error, and asset delivery still goes on.
                    case ProductPurchaseStatus.Succeeded:
                    case ProductPurchaseStatus.NotFulfilled:
                        PayChannel.MSPayResult.TransactionId = result.TransactionId.ToString();
                        Log.DebugMsPay(PayChannel.MSPayResult.TransactionId);
                        await assetService.ApplyMSPaySuccessAsync();
                        Log.DebugMsPay("发货完毕");
                        //一定要报告信息给服务器，完成发货
                        try
                        {
                            CurrentApp.ReportProductFulfillment(listing.Value.ProductId);
                            Log.DebugMsPay("通知微软商店完成发货");
                        }
                        catch(Exception ex)
                        {
                            await ExceptionHelper.ShowError("通知微软商店完成发货出现问题", ex);
                        }

                        List<PaymentAsset> assets = new List<PaymentAsset>();
                        //需要发放的物品
                        int count = 0;
                        // TryParse leaves count at 0 when Amount is not a valid integer, so the
                        // asset is still announced with a zero count.
                        int.TryParse(PayChannel.MSPayResult.Amount, out count);
                        assets.Add(new PaymentAsset() { Id = goodsKey,
                            Count= count,
                            Comment=comment,
                            Goods =new DigitalGood {
                                ProductId = PayChannel.MSPayResult.ProductId,
                                Tag = PayChannel.MSPayResult.Description,
                                TransactionId = PayChannel.MSPayResult.TransactionId
                            } });
                        //发货信号，发货了
                        PaymentManager2.FireAssetsChangedEvent(assets);
                        Log.DebugMsPay("微软支付完成，订单号为：", PayChannel.MSPayResult.OrderKey);
                        break;
                    // Any other status, including AlreadyPurchased after the retry, cancels the
                    // server order.
                    default:
                        await assetService.ApplyMSPayCancelAsync();
                        Log.DebugMsPay("微软支付失败，取消订单");
                        break;
                }
            }
            catch (Exception ex)
            {
                // An exception anywhere from the listing lookup through delivery, including the
                // server success call, cancels the order. The error display here is not awaited.
                await assetService.ApplyMSPayCancelAsync();
                ExceptionHelper.ShowError("微软支付异常",ex);
            }
            // Runs after every path through the purchase try, but not after the earlier returns
            // for order failure, non-success result or missing listing.
            await Log.UploadMsPay();
        }
    }
}
