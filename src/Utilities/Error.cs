/*
 * Turns numeric error codes into ApiException objects that carry a code and a message from a
 * static lookup table. The table is filled lazily on the first Throw call. Codes missing from the
 * table are reported as code -1 with the unknown-error message. Throw only builds and returns the
 * exception, so the caller must throw it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net.Http;
using SeldaLor.Tools;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using SeldaLor.Service;
using SeldaLor.Service.Http;
using Windows.ApplicationModel.Store;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// This internal class are used to generate internal exception.
    /// </summary>
    internal class Error
    {
        /// <summary>
        /// Set only after every entry is added; Initialize checks it so a second call does not
        /// repeat the Add calls, which would throw on duplicate keys.
        /// </summary>
        private static bool _IsInitialized = false;
        private static Dictionary<int, string> _ErrorDic = new Dictionary<int, string>();

        private static void Initialize()
        {
            if (_IsInitialized)
            {
                return;
            }
            // SDK
            _ErrorDic.Add(ErrorCode.Unknown, "Unknown error");
            _ErrorDic.Add(-2, "Request canceled");
            _ErrorDic.Add(404, "The remote server returned an error: NotFound");
            // Code 500 carries the same message text as 404.
            _ErrorDic.Add(500, "The remote server returned an error: NotFound");
            _ErrorDic.Add(ErrorCode.XmlStringNullOrEmpty, "Server return an empty response");
            _ErrorDic.Add(10001, "The server returned a response that could not be parsed");
            _ErrorDic.Add(ErrorCode.HttpException, "Can not connect server");
            _ErrorDic.Add(ErrorCode.TokenInvalid, "Token disable");
            _ErrorDic.Add(10004, "The server returned a unexpected value");
            _ErrorDic.Add(10005, "Signature failure");
            _ErrorDic.Add(10006, "Signature missing");

            _ErrorDic.Add(20000, "Can not open authentication UI right now");

            _IsInitialized = true;
        }

        /// <summary>
        /// Throw a internal exception by catch error.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <returns>An internal exception.</returns>
        internal static ApiException Throw(int errorCode)
        {
            return Throw(errorCode, null);
        }

        /// <summary>
        /// Throw a internal exception by catch error.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="ex">The error detail.</param>
        /// <returns>An instance of ApiException.</returns>
        internal static ApiException Throw(int errorCode, Exception ex)
        {
            if (!_IsInitialized)
            {
                Initialize();
            }
            
            int code = ErrorCode.Unknown;
            // Starts from the -1 entry and replaces it only for a known code, e.g. 10002 keeps its
            // own code and message, while 12345 becomes -1 with "Unknown error".
            string message = _ErrorDic[ErrorCode.Unknown];
            if (_ErrorDic.ContainsKey(errorCode))
            {
                code = errorCode;
                message = _ErrorDic[errorCode];
            }

            // The caught exception, which may be null, is attached as the inner detail.
            return new ApiException(code, message, ex);
        }
    }
}
