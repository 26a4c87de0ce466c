using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using SeldaLor.StandIn;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("SeldaLor.Tests.CollectionsByName", "SeldaLor.Tests")]

namespace SeldaLor.Tests
{
    /// <summary>
    /// Starts the backend stand-in once, on a free port of this machine, and points the SDK at it
    /// through its base URL setting, before any SDK type reads it.
    /// </summary>
    static class BackendHost
    {
        internal const string AppKey = "test-app";

        internal static readonly Backend Backend = Start();

        /// <summary>Each run starts, as on a new device, on an empty local folder of its own.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void NewLocalFolder() =>
            Environment.SetEnvironmentVariable("SELDALOR_LOCAL_FOLDER", Directory.CreateTempSubdirectory("SeldaLor.Tests.").FullName);

        static Backend Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var backend = new Backend(port, new[] { AppKey });
            backend.Start();
            Environment.SetEnvironmentVariable("SELDALOR_BASE_URL", backend.BaseUrl);
            return backend;
        }

        /// <summary>The app's start, run once for the tests that need it: its window holds a Grid, then the SDK's setup.</summary>
        internal static async Task SetupAsync()
        {
            _ = Backend;
            await Ui.Run(() => Windows.UI.Xaml.Window.Current.Content ??= new Windows.UI.Xaml.Controls.Grid());
            if (!ApplicationManager.SetupCompletedSuccessfully)
            {
                IAsyncResult result = await ApplicationManager.SetupAsync(AppKey);
                Assert.True(result.IsCompleted, result.ToString());
            }
        }
    }

    /// <summary>The SDK's state is static: the "0 ..." collection (before setup) runs first.</summary>
    public class CollectionsByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections) =>
            testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
    }
}
