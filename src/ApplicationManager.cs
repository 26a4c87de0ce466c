/*
 * Static entry point for the toolkit. SetupAsync loads the app's properties for an app key and
 * fills the shared AppInformation. IsRatingReview and the payment upload return early until setup
 * succeeds, because both test the _Setup flag first. The public async methods wrap private Task
 * methods with AsAsyncOperation so they can be exposed as Windows Runtime IAsyncOperation results.
 */
using SeldaLor.Tools;
using SeldaLor.SeldaLorEvent.CustomEvent;
using SeldaLor.SeldaLorEvent;
using System;
using System.Linq;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml;

namespace SeldaLor {
    public sealed partial class ApplicationManager {
        public static event EventHandler<RatingReviewEventArgs> RatingReviewEvents;

        /// <summary>
        /// Application information from AppInformation class.
        /// If 'SetupAsync' is not successfully called, return null.
        /// </summary>
        public static AppInformation Info {
            get {
                return (_Info != null) ? _Info : null;
            }
        }
        
        /// <summary>
        /// Determining if the native code is setup successfully or not.
        /// Calling this method before calling 'SetupAsync' will always get 'false'.
        /// </summary>
        public static bool SetupCompletedSuccessfully {
            get { return _Setup; }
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
            var ar = new AsyncResult();

            //Load App info
            await AppInfo.LoadAsync(appKey);
            // If no properties were loaded for the key, the result is Key_Fail and _Setup stays
            // false, and none of the Info fields are written.
            if (!AppInfo.Properties.Any()) {
                ar.Result = ResultCode.Key_Fail;
                return ar;
            }

            _Info.ID = SystemInformation.ApplicationName;

            _Info.PackageVersion = Package.Current.Id.Version.Major + "."
                + Package.Current.Id.Version.Minor + "."
                + Package.Current.Id.Version.Build + "."
                + Package.Current.Id.Version.Revision;
            _Info.Version = new AppVersion(Package.Current.Id.Version);

            ulong version = ((ulong)Package.Current.Id.Version.Major << 48) |
                ((ulong)Package.Current.Id.Version.Minor << 32) |
                ((ulong)Package.Current.Id.Version.Build << 16) |
                (ulong)Package.Current.Id.Version.Revision;
            _Info.PackageVersionCode = version;
            _Info.PackageName = Package.Current.Id.Name;
            
            // The flag is set last, so it is true only after every Info field above has been
            // written.
            _Setup = true;
            return ar;
        }

        public static bool IsRatingReview() {
            if (!_Setup)
                return false;

            // A stored rating-task value equal to Success, ignoring case, means the user already
            // agreed to rate, so no prompt is needed; any other stored value starts the background
            // task but still returns false.
            if (_Info.Resource.HasResource(_RatingReviewTask)) {
                ResourceObject resource = _Info.Resource.GetResource(_RatingReviewTask);

                if (resource.Value.ToString().Equals(ResultCode.Success.ToString(), StringComparison.CurrentCultureIgnoreCase)) {
                    // The user agreed to rate App
                    return false;
                }

                BackgroundTask.Run(ref taskList, _RatingReviewTask);
                return false;
            }
            else if (resourceAppInfo.HasResource(_RatingReviewTask + _RatingReviewIteration)) {
                // When there is no task value, an iteration count below RATING_REVIEW_ITERATION
                // runs the task again. The method returns true on this branch and also when
                // neither resource exists.
                sbyte iteration = Convert.ToSByte(resourceAppInfo.GetResourceValue(_RatingReviewTask + _RatingReviewIteration));

                // If iteration is less than the specified number of times
                if (iteration < SeldaLorRuntimeComponent.RATING_REVIEW_ITERATION)
                {
                    taskList.Run(_RatingReviewTask);
                }
            }
            return true;
        }

        public static void ShowRatingReview() {
            // No setup check is made here; the prompt operation is started without being awaited
            // and is passed to AddTo together with Info.Events.
            SeldaLorEvent_API_Async.ShowRatingReviewAsync().AddTo(ref Info.Events);
        }

        /// <summary>
        /// Uploading a Microsoft Store payment to the server. 
        /// </summary>
        /// <param name="price">price of the product</param>
        /// <param name="productId">product id</param>
        /// <param name="productType">product type</param>
        /// <returns>Upload result</returns>
        public static IAsyncOperation<IAsyncResult> UploadMSPayAsync(string price, string productId, string productType) {
            return UploadMSPayInternalAsync(price, productId, productType).AsAsyncOperation();
        }

        private static async Task<IAsyncResult> UploadMSPayInternalAsync(string price, string productId, string productType) {
            if (!_Setup)
                return AsyncResult.InitializationNeeded();

            int numPrice;
            // The price must be a whole number: 100 parses, while 9.99 or an empty string fails
            // and returns InvalidParam before any upload.
            bool success = Int32.TryParse(price, out numPrice);
            if (!success)
                return AsyncResult.InvalidParam();

            return await SeldaLorEvent_API_Async.UploadMSPayAsync(productId, numPrice, productType);
        }
    }
}
