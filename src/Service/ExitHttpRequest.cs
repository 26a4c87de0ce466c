/*
 * Builds the tracking link for a clicked ad. ExitUrl sets the ad placement key, ad key, exit URL
 * and session token as arguments on request data for the click endpoint, then returns the
 * resulting absolute URI as a string. Nothing is sent from here; the caller gets only the URL, and
 * each call starts from fresh request state.
 */
using SeldaLor.Service.Http;
using System;
using System.Linq;

namespace SeldaLor.Service
{
    class ExitHttpRequest
    {
        private HttpRequestData _RequestData;
        private System.Net.Http.HttpClient _HttpClient;

        internal string ExitUrl(string advertPlaceKey, string advertKey, string exitAdUrl)
        {
            _HttpClient = new System.Net.Http.HttpClient();
            _RequestData = new HttpRequestData(UrlInvariant.ClickAdUrl);

            _RequestData.HttpArgs.Add(new HttpArg("advertplacekey", advertPlaceKey));
            _RequestData.HttpArgs.Add(new HttpArg("advertkey", advertKey));
            _RequestData.HttpArgs.Add(new HttpArg("exitadurl", exitAdUrl));
            _RequestData.HttpArgs.Add(new HttpArg("Token", ApplicationManager2.Token));
            _HttpClient.DefaultRequestHeaders.Add("appkey", ApplicationManager2.Info.Key);
            foreach (var header in _RequestData.Headers)
            {
                _HttpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
            // A URL that already carries a "_=" parameter is used as is; otherwise
            // HttpRequestData.CreateUri assembles the URI from the request data.
            Uri uri = _RequestData.Url.Contains("_=") ? new Uri(_RequestData.Url) : _RequestData.CreateUri();
            return uri.AbsoluteUri;
        }
    }
}
