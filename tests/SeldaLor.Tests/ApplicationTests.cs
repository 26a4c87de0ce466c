using System;
using System.Threading.Tasks;
using SeldaLor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SeldaLor.Tests
{
    public class ApplicationTests
    {
        [Fact]
        public async Task UploadMSPayBeforeSetupGivesTheTokenError()
        {
            IAsyncResult result = await ApplicationManager.UploadMSPayAsync("$0.99", "product", "Durable");

            Assert.False(result.IsCompleted);
            Assert.Contains("10003", result.ToString());
        }
    }
}
