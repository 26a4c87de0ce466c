/*
 * Downloads one image over HTTP, saves it under a new GUID-based name in a folder of the app's
 * local storage, and records the web address and the local path as a cache entry. ImageTransport
 * holds the address, and GetAsync does the work on a thread-pool task. ImageTransportResult
 * carries either the local address on success or the exception on failure, and its constructor
 * refuses a result that has neither.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SeldaLor.Tools;
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI;
using Windows.UI.Xaml.Controls;
using Windows.Web.Http;

namespace SeldaLor.Advertising.UI {
    internal class ImageTransport {
        #region Constructor

        internal ImageTransport(Uri uri) {
            if (uri == null)
                throw new ArgumentNullException();

            Uri = uri;
        }

        #endregion

        #region Properties

        internal Uri Uri { get; private set; }

        #endregion

        #region Methods

        internal Task<ImageTransportResult> GetAsync() {
            // Every failure inside the body, including a null file from the save, becomes an
            // ImageTransportResult holding an exception, so callers check Exception instead of
            // catching.
            return Task.Run(async () => {
                try {
                    using HttpClient client = new HttpClient();

                    IBuffer buffer = await client.GetBufferAsync(Uri);
                    StorageFolder folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync(ImageCacheContainer.Folder, CreationCollisionOption.OpenIfExists);

                    // The extension is that of the address's path, query left out: .../banner.png?v=2
                    // gives .png, and a last segment with no dot gives none.
                    string format = Path.GetExtension(Uri.AbsolutePath);
                    // Each download gets a fresh GUID, so FailIfExists below is not expected to
                    // meet an existing file.
                    string fileName = Guid.NewGuid() + format;

                    StorageFile file = await Utility.SaveBufferAsync(buffer, folder, fileName, CreationCollisionOption.FailIfExists);
                    if (file != null) {
                        Uri internetUri = new Uri(Uri.OriginalString);
                        Uri localUri = new Uri(file.Path);
                        ImageCacheItem item = ImageCacheItem.Create(internetUri, localUri, DateTime.Now);
                        ImageCacheContainer.Container.Append(item);

                        return new ImageTransportResult(null, localUri);
                    }

                    return new ImageTransportResult(new Exception(), null);
                }
                catch (Exception ex) {
                    return new ImageTransportResult(ex, null);
                }
            });
        }

        #endregion
    }

    internal class ImageTransportResult {
        #region Constructor

        /// <summary>
        /// At least one argument must be non-null, which lets callers tell success from failure by
        /// checking LocalUri or Exception.
        /// </summary>
        internal ImageTransportResult(Exception ex, Uri localUri) {
            if (ex == null && localUri == null)
                throw new ArgumentException();

            Exception = ex;
            LocalUri = localUri;
        }

        #endregion

        #region Properties

        public Exception Exception { get; private set; }
        public Uri LocalUri { get; private set; }

        #endregion
    }
}
