/*
 * Holds the URL, headers and arguments of one request and turns them into a signed query URI.
 * Callers fill Headers and HttpArgs through their getters after construction. HttpRequest copies
 * the data with From before adding the token, then calls CreateUri. CreateUri keeps only
 * non-binary, valid args and adds a '_' timestamp. It rejects duplicate keys, joins the args into
 * the query string and appends an HttpSignature computed over those same args. The signature is
 * keyed by the app key followed by the base URL.
 */
using SeldaLor.Tools;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Windows.Security.Cryptography;
using Windows.Security.Cryptography.Core;
using Windows.Storage;
using Windows.Storage.Streams;

namespace SeldaLor.Service.Http
{
    /// <summary>
    /// 表示发向远程服务器的一条Http请求的资料。
    /// </summary>
    internal class HttpRequestData
    {
        /// <summary>
        /// 当前请求的URL。
        /// </summary>
        private string _Url;

        /// <summary>
        /// 当前请求的所有报头。
        /// </summary>
        private Dictionary<string, string> _Headers;

        /// <summary>
        /// 当前请求的所有数据项。
        /// </summary>
        private IList<HttpArg> _HttpArgs;

        /// <summary>
        /// 用于终止当前异步操作的CancellationToken来源。
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// 获取当前请求的URL。
        /// </summary>
        internal string Url
        {
            get { return _Url; }
        }

        /// <summary>
        /// 获取当前请求的所有报头。
        /// </summary>
        internal Dictionary<string, string> Headers
        {
            get { return _Headers; }
        }

        /// <summary>
        /// 获取当前请求的所有数据项。
        /// </summary>
        internal IList<HttpArg> HttpArgs
        {
            get { return _HttpArgs; }
        }

        /// <summary>
        /// 初始化HttpRequestData类的新实例。
        /// </summary>
        /// <param name="url">
        /// 当前请求的URL。
        /// </param>
        /// <exception cref="ArgumentException">
        /// url参数为null或者是一个空字符串。
        /// </exception>
        internal HttpRequestData(string url)
        {
            // Only null or empty text is rejected here; a URL made only of white space passes this
            // check.
            if (string.IsNullOrEmpty(url))
                throw new ArgumentException
                (
                    "url",
                    "url must not be null or an empty string."
                );

            _Headers = new Dictionary<string, string>();
            _HttpArgs = new List<HttpArg>();

            _Url = url;
        }

        /// <summary>
        /// 检验数据集中是否存在相同的数据项的键。
        /// </summary>
        /// <param name="args">
        /// 要检验的数据集。
        /// </param>
        /// <exception cref="ArgumentException">
        /// 数据集中存在相同的数据项。
        /// </exception>
        private void ValidateHttpArgs(IEnumerable<HttpArg> args)
        {
            // A null set counts as valid. Keys are compared with ordinary case-sensitive string
            // equality, so keys "Id" and "id" both pass.
            if (args == null)
                return;

            List<string> keys = new List<string>();
            foreach (HttpArg arg in args)
            {
                if (keys.Contains(arg.Key))
                    throw new ArgumentException
                    (
                        "A web request can not contains same key."
                    );

                keys.Add(arg.Key);
            }
        }

        /// <summary>
        /// 根据当前的远程地址和数据项生成一个Uri。
        /// </summary>
        /// <returns>
        /// 远程地址的资源标识符。
        /// </returns>
        internal Uri CreateUri()
        {
            try
            {
                // Binary and invalid args are left out of both the query string and the signature,
                // so the two always cover the same set.
                List<HttpArg> args = _HttpArgs.Where(a => !a.IsBinary && !a.IsInvalid).ToList();
                // The '_' arg holding DateTime.Now ticks makes each built URI differ. Its "_="
                // text is also what RequestAsync looks for to treat a URL as already built.
                args.Add(new HttpArg("_", DateTime.Now.Ticks.ToString()));

                // A duplicate key, including a caller-supplied "_" arg, throws here; the catch
                // below turns that into a null Uri.
                ValidateHttpArgs(args);

                StringBuilder urlBuilder = new StringBuilder(_Url);

                urlBuilder.Append("?");
                // string.Join calls ToString on each HttpArg, so the query text is whatever
                // HttpArg's ToString produces, joined with '&'.
                urlBuilder.Append(string.Join("&", args));

                string signKey = ApplicationManager2.Info.Key + _Url;
                HttpSignature signature = new HttpSignature(args, signKey);

                string sign = signature.Sign();
                if (!urlBuilder.ToString().Contains("&sign="))
                {
                    urlBuilder.Append("&sign=").Append(Uri.EscapeDataString(sign));
                }

                return new Uri(urlBuilder.ToString(), UriKind.Absolute);
            }
            catch (Exception)
            {
                // Any failure here, such as a duplicate key or text the Uri constructor cannot
                // parse, yields null instead of an exception.
                return null;
            }

        }

        /// <summary>
        /// 复制一个HttpRequestData实例。
        /// </summary>
        /// <param name="data">
        /// 要复制的HttpRequestData实例。
        /// </param>
        /// <returns>
        /// data的一份副本。
        /// </returns>
        internal static HttpRequestData From(HttpRequestData data)
        {
            if (data == null)
                throw new ArgumentNullException
                (
                    "data",
                    "data must not be null."
                );

            // New collections are filled with the source's entries. Adding an arg or header to the
            // copy therefore leaves the source's lists as they were.
            HttpRequestData copy = new HttpRequestData(data._Url);
            foreach (HttpArg arg in data._HttpArgs)
            {
                copy._HttpArgs.Add(arg);
            }

            foreach (KeyValuePair<string, string> pair in data._Headers)
            {
                copy._Headers[pair.Key] = pair.Value;
            }

            return copy;
        }
    }
}
