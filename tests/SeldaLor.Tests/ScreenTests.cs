/*
 * Drives the app's web-backed screens by simulated user input on the UI thread through Ui, then
 * checks which page each screen loaded from the test backend and which events its script bridge
 * raised. The first three tests sign in first; the log test only starts the backend. A screen
 * counts as loaded once its WebView has non-empty DocumentText, polled by Ui.Find. Awaited results
 * come through TaskCompletionSource objects set by static event handlers and are bounded by
 * WithTimeout.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeldaLor.Bubble;
using SeldaLor.Game;
using SeldaLor.Payment;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace SeldaLor.Tests
{
    public class ScreenTests
    {
        [Fact]
        public async Task BubbleOpensItsContentPageWithTheToken()
        {
            await Ui.SignedInAsync();
            int opened = 0;
            BubbleManager.BubbleOpened += (sender, e) => opened++;

            BubbleManager.ShowBubble();
            var bubble = await Ui.Find<Button>("_Btn");
            // A drag followed by a click must not open the bubble, so the count stays 0 until the
            // plain press that follows.
            await Ui.Run(() => { bubble.PerformDrag(-5, -5); bubble.PerformClick(); });
            Assert.Equal(0, opened);
            await Ui.Press("_Btn");
            var page = await Ui.Find<WebView>("_WebView", w => !string.IsNullOrEmpty(w.DocumentText));

            Assert.Equal(1, opened);
            Assert.Equal("/csd/index", page.Source.AbsolutePath);
            // The content page's query string has to carry the current ApplicationManager2.Token.
            Assert.Contains("token=" + ApplicationManager2.Token, page.Source.Query);

            var gold = new TaskCompletionSource<string>();
            // TrySetResult keeps the first raised value and ignores any later raise.
            SeldaLor.Advertising.AdvertisingManager.BubbleIntegralWallFirePwChangeEvents += (sender, e) => gold.TrySetResult(e);
            ((BubbleBridge)page.WebAllowedObjects["external"]).mgExchange("pwChange", "task-1,30");
            Assert.Equal("30", await Ui.WithTimeout(gold.Task));
        }

        [Fact]
        public async Task H5GameLoadsAndHandsItsMessagesOn()
        {
            await Ui.SignedInAsync();
            var launcher = new H5Launcher();
            int adRequests = 0;
            launcher.ShowAdvertisement += (sender, e) => adRequests++;
            var paying = new TaskCompletionSource<string>();
            PaymentManager2.MSPaying += (sender, e) => paying.TrySetResult(e.Content);

            await Ui.Run(() => launcher.Load(new AuthenticationNavigationCommand(), BackendHost.Backend.BaseUrl + "/page/game"));
            var game = await Ui.Find<WebView>("webview", w => !string.IsNullOrEmpty(w.DocumentText));
            // The "advertisement" message is expected to raise ShowAdvertisement exactly once.
            await Ui.Run(() => game.PostMessage("advertisement"));
            await Ui.Run(() => game.PostMessage("ready"));
            // A JSON message with a DigitalGoodsKey should raise MSPaying carrying "gem-10" as its
            // content.
            await Ui.Run(() => game.PostMessage("{\"DigitalGoodsKey\":\"gem-10\",\"OnlyMS\":\"1\"}"));

            Assert.Equal("/page/game", game.Source.AbsolutePath);
            Assert.Equal(1, adRequests);
            Assert.Equal("gem-10", await Ui.WithTimeout(paying.Task));
        }

        [Fact]
        public async Task StoreAndWallOpenAsPagesInTheAppsFrame()
        {
            await Ui.SignedInAsync();
            Frame frame = null;
            // A fresh Frame in the root Grid gives the store and wall pages a container to
            // navigate in.
            await Ui.Run(() => ((Grid)Ui.Root).Children.Add(frame = new Frame()));

            PaymentManager2.OpenStore(new StoreNavigationCommand { ParentContainer = frame });
            // The store's WebView has no name, so it is found by its page path.
            var store = await Ui.FindFirst<WebView>(w => w.Source?.AbsolutePath == "/page/store" && !string.IsNullOrEmpty(w.DocumentText));
            Assert.Equal("StorePage", frame.Content.GetType().Name);

            SeldaLor.Advertising.AdvertisingManager.OpenIntegralWall(new StoreNavigationCommand { ParentContainer = frame });
            await Ui.Find<WebView>("integralWallBrowser", w => !string.IsNullOrEmpty(w.DocumentText));
            // The wall replaces the store as the same frame's content.
            Assert.Equal("IntegralWallPage", frame.Content.GetType().Name);
        }

        [Fact]
        public async Task DebugWritesAndUploadsTheLog()
        {
            await BackendHost.SetupAsync();

            Test.Debug();

            // The log upload finishes asynchronously; Until polls for about 5 seconds but does not
            // fail on its own, so the assertion after it is what fails.
            await Ui.Until(() => BackendHost.Backend.Records.Contains("log error aa"));
            Assert.Contains("log error aa", BackendHost.Backend.Records);
        }
    }
}
