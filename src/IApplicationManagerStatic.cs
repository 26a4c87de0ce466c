/*
 * Defines the static members of ApplicationManager: an awaitable setup call keyed by an app key, a
 * success flag, a rating-review check and prompt with their event, read-only app information and
 * an awaitable payment upload.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor
{
    [global::Windows.Foundation.Metadata.Guid(3190822499u, 29673, 21343, 88, 147, 223, 212, 40, 124, 165, 239)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::SeldaLor.ApplicationManager))]
    internal interface IApplicationManagerStatic 
    {
        event global::System.EventHandler<global::SeldaLor.SeldaLorEvent.RatingReviewEventArgs> RatingReviewEvents;
        global::SeldaLor.AppInformation Info { get; }
        bool SetupCompletedSuccessfully { get; }
        bool IsRatingReview();
        global::Windows.Foundation.IAsyncOperation<global::SeldaLor.IAsyncResult> SetupAsync(string appKey);
        void ShowRatingReview();
        /// <summary>
        /// Price, product id and product type all arrive as strings, so callers format the price
        /// themselves.
        /// </summary>
        global::Windows.Foundation.IAsyncOperation<global::SeldaLor.IAsyncResult> UploadMSPayAsync(string price, string productId, string productType);
    }
}
#pragma warning restore 0108 // new keyword hiding
