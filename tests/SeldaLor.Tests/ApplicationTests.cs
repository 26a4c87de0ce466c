using System;
using System.Threading.Tasks;
using SeldaLor;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("0 before setup")]
    public class BeforeSetupTests
    {
        [Fact]
        public async Task UploadMSPayBeforeSetupGivesTheTokenError()
        {
            IAsyncResult result = await ApplicationManager.UploadMSPayAsync("$0.99", "product", "Durable");

            Assert.False(result.IsCompleted);
            Assert.Contains("10003", result.ToString());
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
        }

        [Fact]
        public async Task UploadMSPayReachesTheBackendWithTheParsedPrice()
        {
            await BackendHost.SetupAsync();

            IAsyncResult result = await ApplicationManager.UploadMSPayAsync("$0.99", "gold.100", "Consumable");

            Assert.True(result.IsCompleted, result.ToString());
            Assert.Contains(BackendHost.Backend.Records, r => r.StartsWith("mspay USD 0.99 gold.100 Consumable"));
        }
    }
}
