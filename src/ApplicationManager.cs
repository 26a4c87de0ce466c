/*
 * Static entry point for the toolkit. Each member runs through ApplicationManager2: SetupAsync
 * registers the app key with the backend, and on success fills the shared AppInformation from the
 * package. The public async methods are exposed as Windows Runtime IAsyncOperation results.
 */
using SeldaLor.SeldaLorEvent;
using SeldaLor.Service.Http;
using SeldaLor.Utilities;
using System;
using Windows.ApplicationModel;
using System.Threading.Tasks;
using Windows.Foundation;

namespace SeldaLor {
    public sealed partial class ApplicationManager {
        public static event EventHandler<RatingReviewEventArgs> RatingReviewEvents {
            add { ApplicationManager2.RatingReviewEvents += value; }
            remove { ApplicationManager2.RatingReviewEvents -= value; }
        }

        private static AppInformation _Info;

        /// <summary>
        /// Application information from AppInformation class.
        /// If 'SetupAsync' is not successfully called, return null.
        /// </summary>
        public static AppInformation Info {
            get {
                return SetupCompletedSuccessfully ? _Info : null;
            }
        }
        
        /// <summary>
        /// Determining if the native code is setup successfully or not.
        /// Calling this method before calling 'SetupAsync' will always get 'false'.
        /// </summary>
        public static bool SetupCompletedSuccessfully {
            get { return ApplicationManager2.SetupCompletedSuccessfully; }
        }

        /// <summary>
        /// WinRT initialization method. Call this method on the App.xaml before using the API.
        /// </summary>
        /// <param name="appKey">Application key</param>
        /// <returns>Setup status</returns>
        public static IAsyncOperation<IAsyncResult> SetupAsync(string appKey) {
            return SetupInternalAsync(appKey).AsAsyncOperation();
        }

        private static async Task<IAsyncResult> SetupInternalAsync(string appKey) {
            IAsyncResult result = await ApplicationManager2.SetupAsync(appKey);
            if (!result.IsCompleted)
                return result;

            var info = new AppInformation();
            info.ID = Package.Current.Id.FamilyName + "!App";

            info.PackageVersion = Package.Current.Id.Version.Major + "."
                + Package.Current.Id.Version.Minor + "."
                + Package.Current.Id.Version.Build + "."
                + Package.Current.Id.Version.Revision;
            info.Version = new AppVersion(Package.Current.Id.Version);

            ulong version = ((ulong)Package.Current.Id.Version.Major << 48) |
                ((ulong)Package.Current.Id.Version.Minor << 32) |
                ((ulong)Package.Current.Id.Version.Build << 16) |
                (ulong)Package.Current.Id.Version.Revision;
            info.PackageVersionCode = version;
            info.PackageName = Package.Current.Id.Name;
            _Info = info;
            return result;
        }

        public static bool IsRatingReview() {
            return ApplicationManager2.IsRatingReview();
        }

        public static void ShowRatingReview() {
            ApplicationManager2.ShowRatingReview();
        }

        /// <summary>
        /// Uploading a Microsoft Store payment to the server. 
        /// </summary>
        /// <param name="price">price of the product</param>
        /// <param name="productId">product id</param>
        /// <param name="productType">product type</param>
        /// <returns>Upload result</returns>
        public static IAsyncOperation<IAsyncResult> UploadMSPayAsync(string price, string productId, string productType) {
            // Before setup there is no token, so the result is the token error and nothing is uploaded.
            if (!SetupCompletedSuccessfully)
                return Task.FromResult<IAsyncResult>(new AsyncResult(Error.Throw(ErrorCode.TokenInvalid))).AsAsyncOperation();

            return ApplicationManager2.UploadMSPayAsync(price, productId, productType);
        }
    }
}
