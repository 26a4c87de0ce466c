using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SeldaLor.Advertising;
using SeldaLor.Advertising.UI;
using Windows.ApplicationModel.Activation;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace SeldaLor.Tests
{
    /// <summary>Runs before any ad is asked for: the ad units an earlier run saved are read at first use.</summary>
    [Collection("0 ad cache")]
    public class AdCacheTests
    {
        [Fact]
        public async Task SavedAdUnitsAreThereAtFirstUseWithTheirSizesInAnyCulture()
        {
            // Reading the field starts the backend and sets the SDK's base URL, which the cache
            // text below also uses for its media and link addresses.
            _ = BackendHost.Backend;
            // The cache is written before anything touches AdManager, since the saved units are
            // read at its first use; the unit's Width uses a dot as decimal separator.
            await File.WriteAllTextAsync(Path.Combine(Windows.Storage.ApplicationData.Current.LocalFolder.Native, "00E3F7B0-6587-4C74-A798-C6599F7C8760.cache"),
                $"<AdsCache><AdUnit AdUnitId=\"saved-1\" Type=\"2\" Width=\"320.5\" Height=\"50\"><Ad Id=\"ad-saved\" Source=\"{BackendHost.Backend.BaseUrl}/media/a.png\" Method=\"Web\" Link=\"{BackendHost.Backend.BaseUrl}/\" Type=\"2\"/></AdUnit></AdsCache>");
            var culture = CultureInfo.CurrentCulture;
            // Under de-DE the dot is a group separator, so a culture-bound parse of "320.5" would
            // give 3205; switching culture before the first read shows the cache is parsed the
            // same in any culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.True(AdManager.Manager.AdUnitExist("saved-1"));
                var ad = await AdManager.Manager.GetAdvertisementAsync("saved-1");
                Assert.Equal("ad-saved", ad.Key.Id);
                Assert.Equal(320.5, ad.Key.Width);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }
    }

    public class AdvertisingTests
    {
        /// <summary>An ad control on the app's page, until its first ad or error.</summary>
        static async Task<(AdControl control, string outcome)> ShowAd(string unitId)
        {
            await BackendHost.SetupAsync();
            // TrySetResult keeps only the first of refresh or error, so a later event cannot
            // overwrite or fault the awaited outcome.
            var outcome = new TaskCompletionSource<string>();
            AdControl control = null;
            await Ui.Run(() =>
            {
                control = new AdControl(unitId, unitId, false);
                control.AdRefreshed += (sender, e) => outcome.TrySetResult("refreshed");
                control.ErrorOccurred += (sender, e) => outcome.TrySetResult(e.ToString());
                ((Grid)Ui.Root).Children.Add(control);
            });
            // The control is handed back too so a test can attach more handlers after the first
            // outcome; Ui.WithTimeout keeps a missing event from hanging the run.
            return (control, await Ui.WithTimeout(outcome.Task));
        }

        /// <summary>
        /// Takes the first Image in the control's tree, which the tests tap as the ad picture.
        /// </summary>
        static Image PictureOf(DependencyObject control) => Ui.First<Image>(control, image => true);

        [Fact]
        public async Task AdControlShowsTheAdReportsItAndHandlesTapAndClose()
        {
            var (control, outcome) = await ShowAd("banner-1");
            Assert.Equal("refreshed", outcome);
            // The show report reaches the backend on its own, so the test polls the records
            // instead of asserting right after the refresh.
            await Ui.Until(() => BackendHost.Backend.Records.Contains("show ad-banner-1"));
            Assert.Contains("show ad-banner-1", BackendHost.Backend.Records);

            int clicked = 0, closed = 0;
            // Handlers are attached only after the ad is shown, so the counts cover just the tap
            // and close below.
            control.AdClicked += (sender, e) => clicked++;
            control.AdClosed += (sender, e) => closed++;
            await Ui.Run(() => PictureOf(control).PerformTap());
            await Ui.Until(() => BackendHost.Backend.Records.Contains("click ad-banner-1"));
            Assert.Equal(1, clicked);
            Assert.Contains("click ad-banner-1", BackendHost.Backend.Records);

            // Tapping the close icon raises AdClosed once and collapses the control; the click
            // count staying at 1 shows this tap is not taken as an ad click.
            await Ui.Run(() => ((FrameworkElement)control.FindName("CloseIcon")).PerformTap());
            Assert.Equal(1, closed);
            Assert.Equal(1, clicked);
            Assert.Equal(Visibility.Collapsed, control.Visibility);
        }

        [Fact]
        public async Task VideoAdControlCompletesWhenItsVideoTimeRunsOut()
        {
            var (control, outcome) = await ShowAd("video-1");
            var completed = new TaskCompletionSource<bool>();
            // The completion comes with no tap, once the video's play time runs out; the wait
            // below is bounded by Ui.WithTimeout.
            control.AdVideoCompleted += (sender, e) => completed.TrySetResult(true);

            Assert.Equal("refreshed", outcome);
            Assert.True(await Ui.WithTimeout(completed.Task));
        }

        [Fact]
        public async Task ImagesAreSavedUnderTheExtensionOfTheirPath()
        {
            // The query "?v=2" is not part of the path, so the saved file still ends in .png; a
            // path with no dot gives a file name with no dot and no error.
            var withQuery = await new ImageTransport(new Uri(BackendHost.Backend.BaseUrl + "/media/wall.png?v=2")).GetAsync();
            var withoutDot = await new ImageTransport(new Uri(BackendHost.Backend.BaseUrl + "/media/wall")).GetAsync();

            Assert.EndsWith(".png", withQuery.LocalUri.Segments.Last());
            Assert.Null(withoutDot.Exception);
            Assert.DoesNotContain(".", withoutDot.LocalUri.Segments.Last());
        }

        [Fact]
        public async Task AdControlWithAnUnknownUnitReportsTheError()
        {
            var (_, outcome) = await ShowAd("no-such-unit");

            Assert.Contains("Unknown ad unit", outcome);
        }

        [Fact]
        public async Task ExitAdLaunchesTheSavedAdThroughTheClickUrl()
        {
            // Showing banner-1 first leaves an ad for ExitAd to use; the launch is expected
            // through the backend's click URL with an exitadurl query field.
            await ShowAd("banner-1");

            Assert.Equal(0, AdvertisingManager.ExitAd());
            Assert.Contains(Launcher.Launched, uri => uri.AbsolutePath == "/advert/click" && uri.Query.Contains("exitadurl="));
        }

        [Fact]
        public async Task ToastAdRecordsTheClickLaunchesTheAdAndExits()
        {
            await BackendHost.SetupAsync();
            var target = BackendHost.Backend.BaseUrl + "/page/advert";

            // The activation argument holds the target address, the unit id and the ad id, joined
            // by "|" after mgadurl=; the test expects the target launched and a click recorded for
            // ad-banner-1.
            AdvertisingManager.ToastAd(new ToastNotificationActivatedEventArgs("mgadurl=" + target + "|banner-1|ad-banner-1"));

            // The exit request may come after the call returns, so the flag is polled before the
            // launch and click are checked.
            await Ui.Until(() => Application.Current.ExitRequested);
            Assert.True(Application.Current.ExitRequested);
            Assert.Contains(Launcher.Launched, uri => uri.AbsoluteUri == target);
            Assert.Contains("click ad-banner-1", BackendHost.Backend.Records);
        }

        [Fact]
        public async Task AClickedAdEarnsARewardThatIsClaimedOnce()
        {
            var changed = new TaskCompletionSource<AdRewardsChangedEventArgs>();
            // Subscribed before the ad is shown and tapped, so a rewards change raised at any
            // later point is caught.
            AdvertisingManager.AdRewardsChanged += (sender, e) => changed.TrySetResult(e);
            var (control, _) = await ShowAd("banner-1");
            await Ui.Run(() => PictureOf(control).PerformTap());
            await Ui.Until(() => BackendHost.Backend.Records.Contains("click ad-banner-1"));

            // A further setup call follows the click, and the rewards change is awaited only after
            // it.
            await ApplicationManager.SetupAsync(BackendHost.AppKey);
            var reward = (await Ui.WithTimeout(changed.Task)).AdRewards.First();

            // The reward earned for this click carries a count of 5.
            Assert.Contains("Count=5", reward.ToString());
            // Claiming twice: the first GetAsync completes, the second fails since the reward is
            // already claimed.
            Assert.True((await reward.GetAsync()).IsCompleted);
            Assert.False((await reward.GetAsync()).IsCompleted);
        }

        [Fact]
        public async Task IntegralWallOpensItsPageWithTheToken()
        {
            await BackendHost.SetupAsync();

            AdvertisingManager.OpenIntegralWall();
            // The browser is taken by name only once it has loaded text, so the asserts see the
            // page it finally shows.
            var browser = await Ui.Find<WebView>("integralWallBrowser", w => !string.IsNullOrEmpty(w.DocumentText));

            Assert.Equal("/page/wall", browser.Source.AbsolutePath);
            // The wall's address carries the token the SDK holds after setup.
            Assert.Contains("token=" + ApplicationManager2.Token, browser.Source.Query);
            Assert.Contains("Install", browser.DocumentText);
        }

        [Fact]
        public void TestAdDataGivesTheTypeItHoldsForAnId()
        {
            // An id with no entry in the test data gives type 0 rather than an error.
            Assert.Equal(2, TestXmlManager.GetAdFromXml("banner-1").Key.Type);
            Assert.Equal(1, TestXmlManager.GetAdFromXml("interstitial-1").Key.Type);
            Assert.Equal(0, TestXmlManager.GetAdFromXml("unknown").Key.Type);
        }
    }
}
