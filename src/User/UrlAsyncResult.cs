/*
 * Pairs a fetched URL with the error, if any, from fetching it; whether the result counts as
 * complete depends only on that error.
 */
namespace SeldaLor.User
{
    class UrlAsyncResult : IAsyncResult
    {
        private NewAccountError _Error;
        private string _url;

        public NewAccountError Error
        {
            get
            {
                return this._Error;
            }
        }

        public bool IsCompleted
        {
            get
            {
                // Completion depends on the error alone: a null error gives true, and any error
                // object gives false.
                return (this._Error == null);
            }
        }

        internal UrlAsyncResult(string url, NewAccountError error)
        {
            this._url = url;
            this._Error = error;
        }

        public string URL
        {
            get
            {
                return this._url;
            }
        }
    }
}
