/*
 * Hosts a payment web page in a WebView inside a popup control and watches its navigations and
 * page content for signs that a payment went through. When it sees one, it schedules a refresh of
 * the user's assets. Callers first call LoadCommand to choose the popup container and whether back
 * requests are handled, then call Show to insert the control and navigate. The navigation and
 * script handlers share the _IsSuccessful flag, and every success path calls DelayUpdateAssets.
 * Back requests go through HandleGoBack, which either steps the WebView back or calls Close to
 * tear the control down.
 */
using System;
using System.Collections.Generic;

namespace SeldaLor.Payment.UI {
internal sealed partial class StoreControl : Windows.UI.Xaml.Controls.UserControl, Windows.UI.Xaml.Markup.IComponentConnector, Windows.UI.Xaml.Markup.IComponentConnector2, IStoreUIClass {
private Windows.UI.Xaml.Controls.WebView storeWebView;
/// <summary>
/// Copied from the command in LoadCommand; while false, OnNavigating and OnBackRequested ignore
/// back navigation completely.
/// </summary>
private bool _HandleBackRequest;
/// <summary>
/// Set by any success signal and never cleared in this control; once true, HandleGoBack closes
/// instead of stepping back.
/// </summary>
private bool _IsSuccessful;
/// <summary>
/// Show inserts the control into this container and Close removes it from there; while it is null,
/// Show returns false and Close skips removal.
/// </summary>
private object _PopupContainer;
private AddressBar _AddressBar;

/// <summary>
/// Raised from Close with the same CancelEventArgs, whose Cancel is true only if the control was
/// removed from a container.
/// </summary>
internal event System.EventHandler<System.ComponentModel.CancelEventArgs> Closed;

/// <summary>
/// These URL properties have no scheme or query string, because they are compared against Uri.Host
/// plus Uri.AbsolutePath.
/// </summary>
private string AlipayResultUrl
{
    get
    {
        return "wapcashier.alipay.com/cashier/asyn_payment_result.htm";
    }
}

private string AlipayResultUrlHtml5
{
    get
    {
        return "mclient.alipay.com/h5/cashierPay.htm";
    }
}

private string AlipayCallbackUrl
{
    get
    {
        return "test.payments.example/pay/aliCallBackSync";
    }
}

private string PaypalCallbackUrl
{
    get
    {
        return "test.payments.example/pay/paypalCallBack";
    }
}

/// <summary>
/// Contains a fragment, which host plus path never carries, so it is matched with Contains against
/// OriginalString instead.
/// </summary>
private string OrderStatusUrl
{
    get
    {
        return "test.payments.example/order/status#PaymentSuccess";
    }
}

/// <summary>
/// Matched only on mobile, to show the address bar's send-message button.
/// </summary>
private string FortumoUrl
{
    get
    {
        return "fortumo.com/mobile_payments/show";
    }
}

/// <summary>
/// InitializeControl creates storeWebView, so the handler subscriptions below must come after it.
/// </summary>
public StoreControl()
{
    this.InitializeComponent();
    this.InitializeControl();
    this.Loaded += this.OnLoaded;
    this.Unloaded += this.OnUnloaded;
    this.storeWebView.NavigationStarting += this.OnNavigationStarting;
    this.storeWebView.NavigationCompleted += this.OnNavigationCompleted;
    this.storeWebView.ScriptNotify += this.OnScriptNotify;
    this.storeWebView.NewWindowRequested += StoreWebView_NewWindowRequested;
    this.storeWebView.IsRightTapEnabled = true;
}

/// <summary>
/// Loads the requested page in this same WebView; setting Handled suppresses the default new-window
/// behaviour.
/// </summary>
private void StoreWebView_NewWindowRequested(Windows.UI.Xaml.Controls.WebView sender, Windows.UI.Xaml.Controls.WebViewNewWindowRequestedEventArgs args)
{
    storeWebView.Source = args.Uri;
    args.Handled = true;
}

/// <summary>
/// On desktop the address bar stays in row 0 at auto height and the WebView fills row 1. On mobile
/// the bar moves to row 1 and the WebView stays in row 0, so the bar sits below the page.
/// </summary>
private void InitializeControl()
{
    this.storeWebView = new Windows.UI.Xaml.Controls.WebView(Windows.UI.Xaml.Controls.WebViewExecutionMode.SeparateThread);
    this.storeWebView.DefaultBackgroundColor = Windows.UI.Colors.White;
    this.storeWebView.Settings.IsJavaScriptEnabled = true;
    this._AddressBar = new AddressBar();
    this._AddressBar.Closed += this.OnClosed;
    this._AddressBar.SendMessage += this.OnSendMessage;
    if (!SeldaLor.Tools.Utility.IsMobile())
    {
        this.row1.Height = new Windows.UI.Xaml.GridLength(0.0, Windows.UI.Xaml.GridUnitType.Auto);
        this.row2.Height = new Windows.UI.Xaml.GridLength(1.0, Windows.UI.Xaml.GridUnitType.Star);
        Windows.UI.Xaml.Controls.Grid.SetRow(this.storeWebView, 1);
    }
    else
    {
        Windows.UI.Xaml.Controls.Grid.SetRow(this._AddressBar, 1);
    }
    this.LayoutRoot.Children.Add(this._AddressBar);
    this.LayoutRoot.Children.Add(this.storeWebView);
}

private void OnLoaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
{
    RegisterNavigationEvent();
}

private void OnUnloaded(object sender, Windows.UI.Xaml.RoutedEventArgs e)
{
    this.UnregisterNavigationEvent();
}

/// <summary>
/// Hooks both the root Frame's Navigating event and the system back button;
/// UnregisterNavigationEvent undoes both and runs from OnUnloaded and from Close.
/// </summary>
private void RegisterNavigationEvent()
{
    Windows.UI.Core.SystemNavigationManager current;
    if (Windows.UI.Xaml.Window.Current != null)
    {
        Windows.UI.Xaml.Controls.Frame rootFrame;
        rootFrame = Windows.UI.Xaml.Window.Current.Content as Windows.UI.Xaml.Controls.Frame;
        if (rootFrame != null)
        {
            rootFrame.Navigating += this.OnNavigating;
        }
    }
    current = Windows.UI.Core.SystemNavigationManager.GetForCurrentView();
    current.BackRequested += this.OnBackRequested;
}

private void UnregisterNavigationEvent()
{
    if (Windows.UI.Xaml.Window.Current != null)
    {
        Windows.UI.Xaml.Controls.Frame rootFrame;
        rootFrame = Windows.UI.Xaml.Window.Current.Content as Windows.UI.Xaml.Controls.Frame;
        if (rootFrame != null)
        {
            rootFrame.Navigating -= this.OnNavigating;
        }
    }
    Windows.UI.Core.SystemNavigationManager.GetForCurrentView().BackRequested -= this.OnBackRequested;
}

/// <summary>
/// Sets the row span, column span and z-index high so the control covers its container. If
/// AddOrRemoveChild fails, the container is cleared, and later calls return false until LoadCommand
/// sets a container again.
/// </summary>
internal bool Show(System.Uri uri)
{
    if (_PopupContainer != null)
    {
        Windows.UI.Xaml.Controls.Grid.SetRowSpan(this, 32766);
        Windows.UI.Xaml.Controls.Grid.SetColumnSpan(this, 32766);
        Windows.UI.Xaml.Controls.Canvas.SetZIndex(this, 32766);
        if (SeldaLor.Utilities.VisualTreeExtensions.AddOrRemoveChild(_PopupContainer, this, false))
        {
            this.Navigate(uri);
            return true;
        }
        else
        {
            this._PopupContainer = null;
            return false;
        }
    }
    else
    {
        return false;
    }
}

/// <summary>
/// Must run before Show. When withContainer is false, any container set earlier is kept.
/// </summary>
internal void LoadCommand(INavigationCommand command, bool withContainer)
{
    if (withContainer)
    {
        if (command.ParentContainer == null)
        {
            this._PopupContainer = SeldaLor.Utilities.VisualTreeExtensions.GetRoot();
        }
        else
        {
            this._PopupContainer = command.ParentContainer;
        }
    }
    this._HandleBackRequest = command.CanHandleBackRequest;
}

/// <summary>
/// Runs these steps in order. It unhooks back handling, removes the control from its container and
/// cancels e, and raises the store-closed event. It then detaches the WebView handlers, so the
/// about:blank navigation triggers no success check. Finally it raises Closed and then the
/// purchased event, which fires whether or not a payment succeeded.
/// </summary>
private void Close(System.ComponentModel.CancelEventArgs e)
{
    this.UnregisterNavigationEvent();
    if (_PopupContainer != null)
    {
        SeldaLor.Utilities.VisualTreeExtensions.AddOrRemoveChild(this._PopupContainer, this, true);
        this._PopupContainer = null;
        e.Cancel = true;
    }
    PaymentManager2.FireStoreClosedEvent();

    this.storeWebView.NavigationStarting -= this.OnNavigationStarting;
    this.storeWebView.NavigationCompleted -= this.OnNavigationCompleted;
    this.storeWebView.ScriptNotify -= this.OnScriptNotify;
    this.storeWebView.Navigate(new System.Uri("about:blank"));
    this.Closed?.Invoke(this, e);
    PaymentManager2.FirePurchasedEvent();
}

/// <summary>
/// Any exception from WebView.Navigate is swallowed, leaving the current page displayed.
/// </summary>
internal void Navigate(System.Uri uri)
{
    try
    {
        this.storeWebView.Navigate(uri);
    }
    catch
    {

    }
}

/// <summary>
/// While the WebView has history and no success has been seen, steps back inside the WebView and
/// cancels the outer navigation. Otherwise it closes the control, leaving e.Cancel as Close sets
/// it.
/// </summary>
private void HandleGoBack(System.ComponentModel.CancelEventArgs e)
{
    this.Focus(Windows.UI.Xaml.FocusState.Programmatic);
    if (this.storeWebView.CanGoBack && !_IsSuccessful)
    {
        this.storeWebView.GoBack();
        e.Cancel = true;
    }
    else
    {
        this.Close(e);
    }
}

/// <summary>
/// Reads the page HTML through eval and locates the &lt;p&gt; element with id payment_status. The
/// first &lt;strong&gt; text inside it becomes the SMS body and the second becomes the recipient.
/// </summary>
private async void SendMessage()
{
    List < string > scriptList = new List < string >();
    var script = "document.documentElement.outerHTML;";
    scriptList.Add(script);
    string cardPassword = null;
    string cardNumber = null;
    try
    {
        string result = await storeWebView.InvokeScriptAsync("eval", scriptList);
        var element = System.Text.RegularExpressions.Regex.Match(result, "<p\\s*(.+?)\\s*id=\"payment_status\"\\s*(.+?)\\s*>\\s*(.+?)\\s*<\\/p>");
        if (element.Success)
        {
            // For <p class=x id="payment_status" y>Send <strong>ABC</strong> to
            // <strong>1234</strong></p>, the body is ABC and the recipient is 1234. Fewer than two
            // <strong> matches leave both values null.
            var matches = System.Text.RegularExpressions.Regex.Matches(element.Groups[0].Value, "<strong>(\\s*(.+?)\\s*)<\\/strong>");
            if (matches.Count >= 2)
            {
                cardPassword = matches[0].Groups[1].Value.Trim();
                cardNumber = matches[1].Groups[1].Value.Trim();
            }
        }
    }
    catch
    {

    }
    try
    {
        // Composes the SMS only on mobile. If the script or match failed, the compose window still
        // opens with an empty body and no recipient.
        if (SeldaLor.Tools.Utility.IsMobile())
        {
            try
            {
                var message = new Windows.ApplicationModel.Chat.ChatMessage();
                if (cardPassword != null)
                {
                    message.Body = cardPassword.Trim();
                }
                if (cardNumber != null)
                {
                    message.Recipients.Add(cardNumber.Trim());
                }
                Windows.Foundation.Metadata.ApiInformation.IsMethodPresent("Windows.ApplicationModel.Chat.ChatMessageManager", "ShowComposeSmsMessageAsync");
                // Launch the Messaging app to send the message.
                _ = Windows.ApplicationModel.Chat.ChatMessageManager.ShowComposeSmsMessageAsync(message);
            }
            catch
            {

            }
        }
    }
    catch (Exception)
    {
        throw;
    }
}

/// <summary>
/// Runs after the AlipayResultUrlHtml5 page finishes loading. It turns double quotes into single
/// quotes so the success element matches whichever quoting the page used, then marks success and
/// schedules the asset refresh.
/// </summary>
private async void GetAlipayResult()
{
    List < string > scriptList = new List < string >();
    var script = "document.documentElement.outerHTML;";
    scriptList.Add(script);
    try
    {
        string result = await storeWebView.InvokeScriptAsync("eval", scriptList);

        var element = "'J-success am-act am-act-success' style='display: block;'";
        if (result.Replace('"', '\'').Contains(element))
        {
            _IsSuccessful = true;
            DelayUpdateAssets();
        }
    }
    catch (Exception)
    {

    }
}

private void OnSendMessage(object sender, object args)
{
    SendMessage();
}

private void OnClosed(object sender, object args)
{
    this.Close(new System.ComponentModel.CancelEventArgs());
}

/// <summary>
/// Success is set when host plus path equals AlipayResultUrl or AlipayCallbackUrl, when it contains
/// PaypalCallbackUrl, or when the full URL contains OrderStatusUrl. Because the flag is never
/// cleared, every navigation after a success schedules another refresh.
/// </summary>
private void OnNavigationStarting(Windows.UI.Xaml.Controls.WebView sender, Windows.UI.Xaml.Controls.WebViewNavigationStartingEventArgs args)
{
    this._AddressBar.Navigating(args.Uri);
    if (SeldaLor.Tools.Utility.IsMobile())
    {
        if (args.Uri.OriginalString.Contains(this.FortumoUrl))
        {
            this._AddressBar.SendMessageButtonVisibility = Windows.UI.Xaml.Visibility.Visible;
        }
        else
        {
            this._AddressBar.SendMessageButtonVisibility = Windows.UI.Xaml.Visibility.Collapsed;
        }
    }
    var uriStr = args.Uri.Host + args.Uri.AbsolutePath;
    if (uriStr == AlipayResultUrl || uriStr == AlipayCallbackUrl)
    {
        _IsSuccessful = true;
    }
    else if (uriStr.Contains(PaypalCallbackUrl))
    {
        _IsSuccessful = true;
    }
    else
    {
        if (!_IsSuccessful && args.Uri.OriginalString.Contains(OrderStatusUrl))
        {
            _IsSuccessful = true;
        }
    }
    if (_IsSuccessful)
    {
        DelayUpdateAssets();
    }
}

/// <summary>
/// Uri can be null here, so it is checked before building host plus path.
/// </summary>
private void OnNavigationCompleted(Windows.UI.Xaml.Controls.WebView sender, Windows.UI.Xaml.Controls.WebViewNavigationCompletedEventArgs args)
{
    this._AddressBar.NavigationCompleted();
    if (args.Uri != null)
    {
        if (!_IsSuccessful && args.Uri.Host + args.Uri.AbsolutePath == AlipayResultUrlHtml5)
        {
            GetAlipayResult();
        }
    }
}

/// <summary>
/// A page reports success by calling window.external.notify with exactly PaymentSuccess; the
/// comparison is case-sensitive.
/// </summary>
private void OnScriptNotify(object sender, Windows.UI.Xaml.Controls.NotifyEventArgs e)
{
    var value = e.Value;
    if (value != null && value.Equals("PaymentSuccess"))
    {
        _IsSuccessful = true;
        DelayUpdateAssets();
    }
}

/// <summary>
/// Waits five seconds, then starts the asset refresh without awaiting it, so repeated success
/// signals start separate refreshes.
/// </summary>
private async void DelayUpdateAssets()
{
    await System.Threading.Tasks.Task.Delay(5000);
    _ = SeldaLor.Payment.PaymentManager2.UpdateAssetsAsync();
}

/// <summary>
/// Only back navigations are intercepted. When the frame shows StorePage, the args start cancelled,
/// so the frame stays put whatever HandleGoBack does. On any other page, the frame navigation is
/// cancelled only if the WebView steps back or Close removes the control from a container.
/// </summary>
private void OnNavigating(object sender, Windows.UI.Xaml.Navigation.NavigatingCancelEventArgs e)
{
    if (!_HandleBackRequest)
        return;
    if (e.NavigationMode == Windows.UI.Xaml.Navigation.NavigationMode.Back)
    {
        var handle = new System.ComponentModel.CancelEventArgs(true);
        var rootFrame = Windows.UI.Xaml.Window.Current.Content as Windows.UI.Xaml.Controls.Frame;
        if (rootFrame != null)
        {
            var storePage = rootFrame.CurrentSourcePageType;
            if (storePage.FullName == typeof(StorePage).FullName)
            {
                handle = new System.ComponentModel.CancelEventArgs(true);
            }
            else
            {
                handle = new System.ComponentModel.CancelEventArgs();
            }
        }
        this.HandleGoBack(handle);
        e.Cancel = handle.Cancel;
    }
}

/// <summary>
/// Handled is set only when HandleGoBack cancelled the request; otherwise the system back action
/// proceeds.
/// </summary>
private void OnBackRequested(object sender, Windows.UI.Core.BackRequestedEventArgs args)
{
    if (!_HandleBackRequest)
        return;
    if (!args.Handled)
    {
        var handle = new System.ComponentModel.CancelEventArgs();
        this.HandleGoBack(handle);
        args.Handled = handle.Cancel;
    }
}
}
}
