using System;
using System.Threading.Tasks;
using SeldaLor;
using SeldaLor.SeldaLorEvent;
using Windows.Services.Store;
using Xunit;

namespace SeldaLor.Tests
{
    /// <summary>
    /// The name sorts ahead of the collections whose tests call setup, so this runs while the SDK
    /// has no successful setup.
    /// </summary>
    [Collection("0 before setup")]
    public class BeforeSetupTests
    {
        [Fact]
        public async Task UploadMSPayBeforeSetupGivesTheTokenError()
        {
            // With no setup there is no token, so the upload fails with 10003 in its text.
            IAsyncResult result = await ApplicationManager.UploadMSPayAsync("$0.99", "product", "Durable");

            Assert.False(result.IsCompleted);
            Assert.Contains("10003", result.ToString());
        }

        [Fact]
        public async Task SetupWithAnUnknownOrEmptyKeyFailsAndStaysFalse()
        {
            // The backend must be running so the unknown key is refused by it rather than by a
            // failed connection.
            _ = BackendHost.Backend;

            IAsyncResult result = await ApplicationManager.SetupAsync("unknown-app");

            Assert.False(result.IsCompleted);
            Assert.Contains("Unknown app key", result.ToString());
            Assert.False(ApplicationManager.SetupCompletedSuccessfully);
            Assert.Null(ApplicationManager.Info);
            // A blank key throws ArgumentException, unlike the unknown key, which comes back as a
            // failed result.
            await Assert.ThrowsAsync<ArgumentException>(() => ApplicationManager.SetupAsync(" ").AsTask());
        }
    }

    public class ApplicationTests
    {
        [Fact]
        public async Task SetupRegistersTheKeyAndFillsInfo()
        {
            await BackendHost.SetupAsync();

            Assert.True(ApplicationManager.SetupCompletedSuccessfully);
            Assert.NotNull(ApplicationManager.Info.PackageName);
            // A new AppInformation prints its PackageName with an empty value, followed by a
            // newline.
            Assert.Contains("Name: PackageName, Value:  \n", new AppInformation().ToString());
        }

        [Fact]
        public async Task UploadMSPayReachesTheBackendWithTheParsedPrice()
        {
            await BackendHost.SetupAsync();

            IAsyncResult dollars = await ApplicationManager.UploadMSPayAsync("$0.99", "gold.100", "Consumable");
            IAsyncResult yuan = await ApplicationManager.UploadMSPayAsync("\uFFE56", "gem.10", "Consumable");
            IAsyncResult bad = await ApplicationManager.UploadMSPayAsync("abc", "gold.100", "Consumable");

            Assert.True(dollars.IsCompleted, dollars.ToString());
            Assert.True(yuan.IsCompleted, yuan.ToString());
            Assert.Contains(BackendHost.Backend.Records, r => r.StartsWith("mspay USD 0.99 gold.100 Consumable"));
            Assert.Contains(BackendHost.Backend.Records, r => r.StartsWith("mspay CNY 6 gem.10"));
            Assert.False(bad.IsCompleted);
            Assert.Contains("Invalid price", bad.ToString());
        }

        [Fact]
        public async Task RatingReachesTheBackendAndTheEvent()
        {
            await Ui.SignedInAsync();
            var raised = new TaskCompletionSource<RatingReviewEventArgs>();
            ApplicationManager.RatingReviewEvents += (sender, e) => raised.TrySetResult(e);
            Assert.False(ApplicationManager.IsRatingReview());

            // The answer the store request gives is set before the rating is shown; IsRatingReview
            // turns true only after that answer arrives.
            StoreRequestHelper.RatingAnswer = "success";
            ApplicationManager.ShowRatingReview();
            var args = await Ui.WithTimeout(raised.Task);

            Assert.Contains("success", args.ToString());
            Assert.True(ApplicationManager.IsRatingReview());
        }
    }
}
