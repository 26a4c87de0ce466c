// The example app: it plays the app's part for the SDK (its window, and the user's input on the SDK's screens) and runs
// the one job named on its command line against the backend stand-in (stubs/Server), printing what the SDK computed.
// Start the server first (see README), then: dotnet run --project example -- JOB [ARGS]
using System;
using System.Linq;
using System.Threading.Tasks;
using SeldaLor;
using SeldaLor.Advertising;
using SeldaLor.Advertising.UI;
using SeldaLor.Bubble;
using SeldaLor.Game;
using SeldaLor.Payment;
using SeldaLor.User;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Core;
using Windows.Services.Store;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

static class Program
{
    /// <summary>
    /// Credentials used by every job that signs in first. Each environment variable overrides its
    /// default, and only the signin job can replace them from its own arguments.
    /// </summary>
    static readonly string Account = Environment.GetEnvironmentVariable("SELDALOR_ACCOUNT") ?? "demo";
    static readonly string Password = Environment.GetEnvironmentVariable("SELDALOR_PASSWORD") ?? "demo123";

    /// <summary>
    /// Returns 0 after a known job has run, and 1 after printing the usage line for an unknown or
    /// missing job. A job whose awaited screen element never shows ends with the TimeoutException
    /// from Find instead.
    /// </summary>
    static async Task<int> Main(string[] args)
    {
        // The base address is set only when the variable is absent, so a value from the
        // environment always wins. It is set before any SDK call below runs.
        if (Environment.GetEnvironmentVariable("SELDALOR_BASE_URL") == null)
            Environment.SetEnvironmentVariable("SELDALOR_BASE_URL", "http://127.0.0.1:5080");
        Environment.CurrentDirectory = AppContext.BaseDirectory; // the app's package folder
        // With no arguments the job is the empty string. It still passes the setup check below and
        // then reaches the default branch.
        string job = args.FirstOrDefault() ?? "";
        // Index 0 is the job itself, so job arguments start at 1. For example, "signin alice pw"
        // gives Arg(1) = "alice" and Arg(2) = "pw", while "signin" alone falls back to Account and
        // Password.
        string Arg(int i, string fallback = null) => args.Length > i ? args[i] : fallback;
        // Each URI the Launcher reports through this event is printed, so links the SDK opens
        // appear in the output.
        Launcher.UriLaunched += (s, uri) => Console.WriteLine("launched: " + uri);
        // The window's content is set to a Grid before anything else, because Root, ShowAd and
        // Find all cast Window.Current.Content and search under it.
        await OnUi(() => Window.Current.Content = new Grid());

        // Every job except setup first runs setup with the app key from the environment, and
        // unknown jobs do too. The setup job instead uses its first argument, which is the empty
        // string when none is given.
        if (job != "setup")
            await Setup(Environment.GetEnvironmentVariable("SELDALOR_APP_KEY") ?? "demo-app");
        switch (job)
        {
            case "setup":
                await Setup(Arg(1, ""));
                Console.WriteLine("Info: " + ApplicationManager.Info);
                break;
            case "upload-pay":
                // The arguments default to a price, a product id and a product type, and the
                // upload's result is printed as returned.
                Console.WriteLine(await ApplicationManager.UploadMSPayAsync(Arg(1, "$0.99"), Arg(2, "gold.100"), Arg(3, "Consumable")));
                break;
            case "rating":
                await SignIn(Account, Password);
                ApplicationManager.RatingReviewEvents += (s, e) => Console.WriteLine("RatingReviewEvents: " + e);
                // IsRatingReview is printed before and after the review, so the change the review
                // makes shows in the output.
                Console.WriteLine("IsRatingReview: " + ApplicationManager.IsRatingReview());
                // The answer the rating request gives is "success" unless the first argument names
                // another.
                StoreRequestHelper.RatingAnswer = Arg(1, "success");
                ApplicationManager.ShowRatingReview();
                // The one-second pause gives RatingReviewEvents time to fire before the second
                // check.
                await Task.Delay(1000);
                Console.WriteLine("IsRatingReview: " + ApplicationManager.IsRatingReview());
                break;
            case "signin":
                await SignIn(Arg(1, Account), Arg(2, Password));
                break;
            case "new-account":
                // The task is started but not awaited, because it completes only after the user
                // has gone through the screens. Awaiting it here would wait for input that the
                // presses below have not yet made.
                var quick = AuthenticationManager2.NewAuthenticateAsync(new AuthenticationNavigationCommand()).AsTask();
                await Press("btnTouristSignIn");
                // The job waits until the tourist account text is filled in, so the printed name
                // is the generated one and not an empty placeholder.
                var name = await Find<TextBlock>("tblTouristAccount", b => !string.IsNullOrEmpty(b.Text));
                Console.WriteLine("new account: " + name.Text + " / " + (await Find<TextBlock>("tblTouristPassword")).Text);
                await Press("btnTouristSignUp");
                // Not-save is pressed only after the tip panel becomes visible. Until then that
                // button may not be on screen.
                await Find<Grid>("TouristSignInTipPanel", p => p.Visibility == Visibility.Visible);
                await Press("btnTouristNotSave");
                Console.WriteLine(await quick);
                Console.WriteLine(AuthenticationManager2.UserProfile);
                break;
            case "signout":
                await SignIn(Account, Password);
                // The cached user is deleted, and then Resuming is called as the app would on
                // resume. The profile the SDK holds one second later is printed.
                await AuthenticationManager2.DeleteUserIntoCacheAsync();
                AuthenticationManager2.Resuming();
                await Task.Delay(1000);
                Console.WriteLine(AuthenticationManager2.UserProfile);
                break;
            case "store":
                await SignIn(Account, Password);
                PaymentManager2.MSPaying += (s, e) => Console.WriteLine("MSPaying: " + e.Content);
                PaymentManager2.StoreClosed += (s, e) => Console.WriteLine("StoreClosed");
                PaymentManager2.Purchased += (s, e) => Console.WriteLine("Purchased");
                // The app's products in the Microsoft Store listing; the store stand-in answers every purchase unpaid.
                Windows.ApplicationModel.Store.CurrentApp.Products["gold.100"] = new Windows.ApplicationModel.Store.ProductListing { ProductId = "gold.100", Name = "100 Gold" };
                PaymentManager2.OpenStore(new StoreNavigationCommand { DigitalGoodsKey = Arg(1, "gold-100") });
                // The job waits until btn1 carries a Tag, which is then printed as the pay method,
                // before clicking it.
                var pay = await Find<Button>("btn1", b => b.Tag != null);
                Console.WriteLine("pay method: " + pay.Tag);
                await OnUi(() => pay.PerformClick());
                // The two-second pause lets MSPaying, Purchased and StoreClosed fire before the
                // job ends.
                await Task.Delay(2000);
                break;
            case "assets":
                await SignIn(Account, Password);
                // Each asset is printed as its count and comment, for indices 0 through
                // GetAssetsCount() − 1, joined with commas.
                PaymentManager2.AssetsChanged += (s, e) => Console.WriteLine("AssetsChanged: " + string.Join(", ", Enumerable.Range(0, e.GetAssetsCount()).Select(i => e.GetAssetElementAt(i)).Select(a => a.Count + " " + a.Comment)));
                Console.WriteLine("UpdateAssetsAsync: " + await PaymentManager2.UpdateAssetsAsync());
                break;
            case "wall":
                AdvertisingManager.IntegralWallClosed += (s, e) => Console.WriteLine("IntegralWallClosed");
                AdvertisingManager.OpenIntegralWall();
                // A non-null DocumentText means the wall's page has loaded. Find retries until
                // then or until it times out.
                var browser = await Find<WebView>("integralWallBrowser", w => w.DocumentText != null);
                Console.WriteLine("wall page: " + browser.Source + "\n" + browser.DocumentText);
                break;
            case "rewards":
                // A click on an ad earns a reward; the SDK hands the new rewards on at its next setup.
                var changed = new TaskCompletionSource<AdRewardsChangedEventArgs>();
                // TrySetResult keeps only the first event and ignores any later ones. The handler
                // is attached before the second setup, so the event raised there is caught.
                AdvertisingManager.AdRewardsChanged += (s, e) => changed.TrySetResult(e);
                await ShowAd(Arg(1, "banner-1"), click: true);
                await Setup(Environment.GetEnvironmentVariable("SELDALOR_APP_KEY") ?? "demo-app");
                var rewards = await changed.Task;
                Console.WriteLine("AdRewardsChanged: " + rewards);
                // Each reward is printed together with the result of its GetAsync call.
                foreach (var reward in rewards.AdRewards)
                    Console.WriteLine("GetAsync " + reward + ": " + await reward.GetAsync());
                break;
            case "ad":
                await ShowAd(Arg(1, "banner-1"), click: true);
                break;
            case "exit-ad":
                await ShowAd(Arg(1, "banner-1"), click: false);
                // The ad is shown without a tap before ExitAd runs.
                Console.WriteLine("ExitAd: " + AdvertisingManager.ExitAd());
                break;
            case "toast-ad":
                // The default argument is a mgadurl= value with three fields separated by '|'.
                AdvertisingManager.ToastAd(new ToastNotificationActivatedEventArgs(Arg(1, "mgadurl=http://127.0.0.1:5080/page/advert|banner-1|ad-banner-1")));
                await Task.Delay(1000);
                // After a one-second pause, the job prints whether the SDK asked the application
                // to exit.
                Console.WriteLine("app exit requested: " + Application.Current.ExitRequested);
                break;
            case "bubble":
                await SignIn(Account, Password);
                BubbleManager.BubbleOpened += (s, e) => Console.WriteLine("BubbleOpened");
                BubbleManager.ShowBubble();
                // The bubble's button is pressed first, and then the job waits for the content
                // WebView to hold a loaded page.
                await Press("_Btn");
                var content = await Find<WebView>("_WebView", w => w.DocumentText != null);
                Console.WriteLine("bubble page: " + content.Source + "\n" + content.DocumentText);
                break;
            case "h5":
                var launcher = new H5Launcher();
                launcher.ShowAdvertisement += (s, e) => Console.WriteLine("ShowAdvertisement");
                // Load runs on the UI thread because it builds XAML content.
                await OnUi(() => launcher.Load(new AuthenticationNavigationCommand(), Arg(1, "http://127.0.0.1:5080/page/game")));
                var game = await Find<WebView>("webview", w => w.DocumentText != null);
                Console.WriteLine("game page: " + game.Source + "\n" + game.DocumentText);
                // The optional second argument is posted to the game page. After two seconds, the
                // script calls the WebView recorded are printed.
                if (Arg(2) != null)
                {
                    await OnUi(() => game.PostMessage(Arg(2)));
                    await Task.Delay(2000);
                    Console.WriteLine("scripts called: " + string.Join("; ", game.ScriptCalls));
                }
                break;
            case "debug":
                Test.Debug();
                await Task.Delay(2000);
                Console.WriteLine("Test.Debug done");
                break;
            case "xml-ad":
                var xmlAd = TestXmlManager.GetAdFromXml(Arg(1, "banner-1"));
                // Key holds the parsed ad and Value its error, which is printed as "none" when
                // null.
                Console.WriteLine("ad: " + xmlAd.Key.GetType().Name + ", Type " + xmlAd.Key.Type + "; error: " + (xmlAd.Value?.ToString() ?? "none"));
                break;
            default:
                Console.WriteLine("jobs: setup KEY | upload-pay PRICE PRODUCT TYPE | rating [ANSWER] | signin [ACCOUNT PASSWORD] | new-account | signout | store [GOODSKEY] | assets | wall | rewards [UNITID] | ad [UNITID] | exit-ad [UNITID] | toast-ad [ARG] | bubble | h5 [URI [MESSAGE]] | debug | xml-ad [ADID]");
                // Returning here skips the dialog listing below.
                return 1;
        }
        // After any known job, each message dialog shown during the run is printed.
        foreach (var dialog in Windows.UI.Popups.MessageDialog.Shown)
            Console.WriteLine("dialog: " + dialog);
        return 0;
    }

    static async Task Setup(string key)
    {
        var result = await ApplicationManager.SetupAsync(key);
        // Both the value SetupAsync returned and the SetupCompletedSuccessfully flag are printed,
        // so a failed setup is visible.
        Console.WriteLine("SetupAsync: " + result + "\nSetupCompletedSuccessfully: " + ApplicationManager.SetupCompletedSuccessfully);
    }

    /// <summary>The user signs in on the SDK's sign-in screen.</summary>
    static async Task SignIn(string account, string password)
    {
        // Authentication is started first. Finding txtSignInError then shows the sign-in screen is
        // up before anything is typed.
        var signIn = AuthenticationManager2.AuthenticateAsync().AsTask();
        var error = await Find<TextBlock>("txtSignInError");
        // Typing both fields and clicking happen in one UI callback, so they run in order with no
        // screen update in between.
        await OnUi(() =>
        {
            Find("txtAccount").PerformTyping(account);
            Find("txtPassword").PerformTyping(password);
            ((Button)Root.FindName("btnSignIn")).PerformClick();
        });
        // The job waits at most three seconds. If sign-in has not completed by then, the screen's
        // error text is printed instead and the task is left running.
        await Task.WhenAny(signIn, Task.Delay(3000));
        if (!signIn.IsCompleted)
            Console.WriteLine("sign-in screen says: " + error.Text);
        else
            Console.WriteLine("AuthenticateAsync: " + await signIn + "\n" + AuthenticationManager2.UserProfile);
    }

    /// <summary>An ad control on the app's page: its events are printed, and the user taps the ad.</summary>
    static async Task ShowAd(string unitId, bool click)
    {
        // The result becomes true on AdRefreshed and false on ErrorOccurred, and TrySetResult
        // keeps whichever comes first.
        var shown = new TaskCompletionSource<bool>();
        AdControl control = null;
        await OnUi(() =>
        {
            // The control is created and added on the UI thread, and assigning the outer variable
            // there lets Find search under it later.
            control = new AdControl(unitId, unitId, false);
            control.AdRefreshed += (s, e) => { Console.WriteLine("AdRefreshed"); shown.TrySetResult(true); };
            control.ErrorOccurred += (s, e) => { Console.WriteLine("ErrorOccurred: " + e); shown.TrySetResult(false); };
            control.AdClicked += (s, e) => Console.WriteLine("AdClicked");
            control.AdClosed += (s, e) => Console.WriteLine("AdClosed");
            control.AdImageOver += (s, e) => Console.WriteLine("AdImageOver");
            control.AdVideoCompleted += (s, e) => Console.WriteLine("AdVideoCompleted");
            ((Grid)Root).Children.Add(control);
        });
        // The ad is tapped only when it loaded and a click was asked for. The tap goes to the
        // first Image or MediaElement found under the control.
        if (await shown.Task && click)
        {
            var picture = await Find<FrameworkElement>(null, e => e is Windows.UI.Xaml.Controls.Image || e is MediaElement, control);
            await OnUi(() => picture.PerformTap());
        }
        // The one-second pause lets click and close events print before the job goes on.
        await Task.Delay(1000);
    }

    /// <summary>
    /// This is the Grid set in Main, and every name lookup starts from it.
    /// </summary>
    static FrameworkElement Root => (FrameworkElement)Window.Current.Content;

    /// <summary>
    /// The named element is cast to TextBox, so it is meant only for the sign-in text fields.
    /// </summary>
    static TextBox Find(string name) => (TextBox)Root.FindName(name);

    /// <summary>
    /// The action runs on the main view's dispatcher, and the returned task completes once the
    /// callback has run. Every XAML access in this class goes through it.
    /// </summary>
    static Task OnUi(Action action) => CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => action()).AsTask();

    /// <summary>
    /// Press waits for the named button to appear and then clicks it on the UI thread.
    /// </summary>
    static async Task Press(string name) { var button = await Find<Button>(name); await OnUi(() => button.PerformClick()); }

    /// <summary>Waits until the screen shows the element (by name, or the first of its type under a parent).</summary>
    static async Task<T> Find<T>(string name, Func<T, bool> ready = null, FrameworkElement under = null) where T : FrameworkElement
    {
        // 100 tries with 50 ms between them gives about five seconds, plus dispatch time, before
        // the timeout.
        for (int i = 0; i < 100; i++)
        {
            T found = null;
            // With a name, the lookup uses FindName from Root. Without one, it searches under the
            // given parent, with ready also serving as First's match.
            await OnUi(() => found = name != null ? Root.FindName(name) as T : First<T>(under, ready));
            if (found != null && (ready == null || ready(found)))
                return found;
            await Task.Delay(50);
        }
        // The message names the element, or its type when no name was given, for example "btn1 did
        // not appear".
        throw new TimeoutException((name ?? typeof(T).Name) + " did not appear");
    }

    /// <summary>
    /// The search is depth-first: the element itself is tested before its children, which are
    /// visited in order. The first match wins, and null means none matched.
    /// </summary>
    static T First<T>(DependencyObject element, Func<T, bool> match) where T : class
    {
        if (element is T found && match(found)) return found;
        for (int i = 0; i < Windows.UI.Xaml.Media.VisualTreeHelper.GetChildrenCount(element); i++)
            if (First(Windows.UI.Xaml.Media.VisualTreeHelper.GetChild(element, i), match) is T inner) return inner;
        return null;
    }
}
