/*
 * Carries a rating or review result with its token, app key and user id, and renders them as one
 * text block.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Windows.Foundation.Metadata;

namespace SeldaLor.SeldaLorEvent
{
    public sealed partial class RatingReviewEventArgs
    {
        private string result, token, appKey, userId;

        internal RatingReviewEventArgs()
        { 

        }

        internal RatingReviewEventArgs(string result, string token, string appKey, string userId)
        {
            this.result = result;
            this.token = token;
            this.appKey = appKey;
            this.userId = userId;
        }

        public override string ToString()
        {
            // Each field after the first starts on a new line, as in
            // "RatingReviewEventArgs=[result:ok,\r\ntoken:t,...".
            return string.Format("RatingReviewEventArgs=[result:{0},\r\ntoken:{1},\r\nappKey:{2},\r\nuserId:{3}]", result, token, appKey, userId);
        }

    }

}
