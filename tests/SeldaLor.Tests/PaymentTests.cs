/*
 * Checks the payment side for a signed-in user. Opening the store with goods shows a pay button
 * whose Microsoft pay the store stub leaves unpaid, so the backend records a cancellation. Opening
 * it with no goods shows the store page with the token and account. Assets the backend holds for
 * the account are handed out by event and can be used only once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SeldaLor.Payment;
using SeldaLor.User;
using Windows.ApplicationModel.Store;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace SeldaLor.Tests
{
    public class PaymentTests
    {
        [Fact]
        public async Task StorePayChannelStartsAMicrosoftPayThatTheStoreLeavesUnpaid()
        {
            await Ui.SignedInAsync();
            CurrentApp.Products["gold.100"] = new ProductListing { ProductId = "gold.100", Name = "100 Gold" };
            var paying = new TaskCompletionSource<string>();
            PaymentManager2.MSPaying += (sender, e) => paying.TrySetResult(e.Content);

            PaymentManager2.OpenStore(new StoreNavigationCommand { DigitalGoodsKey = "gold-100" });
            // The button is taken once its Tag is set; the Tag text carries PaymentType=S.
            var pay = await Ui.Find<Button>("btn1", b => b.Tag != null);
            Assert.Contains("PaymentType=S", pay.Tag.ToString());
            await Ui.Run(() => pay.PerformClick());

            // MSPaying carries the goods key that opened the store, not the product id.
            Assert.Equal("gold-100", await Ui.WithTimeout(paying.Task));
            // The purchase is not completed, so the backend ends up recording a cancellation; its
            // arrival is polled.
            await Ui.Until(() => BackendHost.Backend.Records.Any(r => r.StartsWith("canceled")));
            Assert.Contains(BackendHost.Backend.Records, r => r.StartsWith("canceled"));
        }

        [Fact]
        public async Task StoreWithoutGoodsOpensTheStorePageForTheUser()
        {
            await Ui.SignedInAsync();

            PaymentManager2.OpenStore();
            // Chosen by address and loaded text, as the store page's WebView is not looked up by
            // name here.
            var page = await Ui.FindFirst<WebView>(w => w.Source?.AbsolutePath == "/page/store" && !string.IsNullOrEmpty(w.DocumentText));

            Assert.Contains("token=" + ApplicationManager2.Token, page.Source.Query);
            Assert.Contains("User: " + AuthenticationManager2.UserProfile.Account, page.DocumentText);
        }

        [Fact]
        public async Task AssetsArriveByTheEventAndAreUsedOnce()
        {
            await Ui.SignedInAsync();
            // The asset is added for the signed-in account before the update, so the first
            // UpdateAssetsAsync finds something new.
            BackendHost.Backend.AddAsset(AuthenticationManager2.UserProfile.Account, "gem-10");
            var changed = new TaskCompletionSource<AssetsChangedEventArgs2>();
            PaymentManager2.AssetsChanged += (sender, e) => changed.TrySetResult(e);

            Assert.True(await PaymentManager2.UpdateAssetsAsync());
            var args = await Ui.WithTimeout(changed.Task);
            var asset = args.GetAssetElementAt(0);
            Assert.Equal("10 Gems", asset.Comment);

            Assert.True((await asset.ReportFulfillmentAsync()).IsCompleted);
            // Once the asset is used the next update finds nothing new and gives false, and a
            // second fulfillment fails.
            Assert.False(await PaymentManager2.UpdateAssetsAsync());
            Assert.False((await asset.ReportFulfillmentAsync()).IsCompleted);
        }
    }
}
