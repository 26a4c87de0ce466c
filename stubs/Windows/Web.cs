// Stand-in for the Windows Runtime platform's Windows.Web.Http on plain .NET: the client hands each request to
// System.Net.Http. The other namespaces below are ones the SDK's files name while using none of their types.
using System;

namespace Windows.Web.Http
{
    public sealed class HttpClient : IDisposable
    {
        readonly global::System.Net.Http.HttpClient _Client = new global::System.Net.Http.HttpClient();

        public global::Windows.Foundation.IAsyncOperation<global::Windows.Storage.Streams.IBuffer> GetBufferAsync(Uri uri)
        {
            return global::System.WindowsRuntimeSystemExtensions.AsAsyncOperation(Load(uri));
        }

        async global::System.Threading.Tasks.Task<global::Windows.Storage.Streams.IBuffer> Load(Uri uri)
        {
            return new global::Windows.Storage.Streams.Buffer(await _Client.GetByteArrayAsync(uri));
        }

        public void Dispose() => _Client.Dispose();
    }
}

namespace Windows.Media.Playback { }
namespace Windows.Foundation.Collections { }
namespace Windows.UI.Xaml.Data { }
namespace Windows.ApplicationModel.DataTransfer { }
namespace Windows.ApplicationModel.Background { }
namespace Windows.UI.Xaml.Resources { }
