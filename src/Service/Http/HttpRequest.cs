/*
 * Sends one GET request built from a request description and turns every outcome into a TResult
 * instead of an exception. The constructor requires request data and a non-blank app key.
 * RequestAsync then adds the current session token to a copy of the data for every URL except the
 * init URL, and builds a client carrying the appkey header and the data's own headers. It passes a
 * successful response to OnHttpResponseHandler, which subclasses override to parse the body and
 * call the handler. Transport and parsing failures are shown on the UI thread through the main
 * view's dispatcher and come back as packaged error results.
 */
using SeldaLor.Tools;
using SeldaLor.Utilities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;

namespace SeldaLor.Service.Http
{
    /// <summary>
    /// 表示一个向远程发出的Http请求。
    /// </summary>
    /// <typeparam name="TResult">
    /// 对当前请求的执行结果的类型。
    /// </typeparam>
    /// <typeparam name="TResponse">
    /// 当前请求收到的响应的内容的类型。
    /// </typeparam>
    internal abstract class HttpRequest<TResult, TResponse>
            where TResult : IAsyncResult
    {
        /// <summary>
        /// 当前请求的相关数据。
        /// </summary>
        private HttpRequestData _RequestData;

        /// <summary>
        /// Http客户端。
        /// </summary>
        private HttpClient _HttpClient;

        /// <summary>
        /// 用于终止当前异步操作的CancellationToken来源。
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// 初始化HttpRequest{TResult, TResponse}的新实例。
        /// </summary>
        /// <param name="requestData">
        /// 当前请求的相关数据。
        /// </param>
        protected HttpRequest(HttpRequestData requestData)
        {
            if (requestData == null)
                throw new ArgumentNullException
                (
                    "requestData",
                    "requestData must not be null."
                );

            // The app key is checked when the request is built, so a request cannot exist before
            // the application info holds a key; RequestAsync later sends that same key as the
            // appkey header.
            if (string.IsNullOrWhiteSpace(ApplicationManager2.Info.Key))
                throw new InvalidOperationException("Must set app key.");

            _RequestData = requestData;
            _cancellationTokenSource = new CancellationTokenSource();

        }

        /// <summary>
        /// 取消当前Http请求。
        /// </summary>
        internal void Abort()
        {
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// 异步地发出当前请求，并处理远程服务器返回的响应。
        /// </summary>
        /// <param name="handler">
        /// 用于处理远程服务器响应的回调方法。
        /// </param>
        /// <returns>
        /// 表示当前请求的异步操作的Task。
        /// </returns>
        internal Task<TResult> RequestAsync
            (HttpResponseHandler<TResult, TResponse> handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");

            _cancellationTokenSource = new CancellationTokenSource();

            // The whole exchange runs on a thread-pool task. Request and response-handling
            // failures come back as TResult values from AsyncResult.Package rather than faulting
            // the task.
            Task<TResult> task = Task.Run(async () =>
            {
                HttpRequestData requestData = _RequestData;

                // Only the init URL is sent without a token. Any other URL needs a valid token
                // first, or the task returns a TokenInvalid result without touching the network.
                if (requestData.Url != UrlInvariant.InitUrl)
                {
                    if (!ApplicationManager2.TokenIsValid)
                    {
                        return AsyncResult.Package<TResult>
                        (
                            Error.Throw(ErrorCode.TokenInvalid)
                        );

                    }

                    // The token goes into a copy so the stored _RequestData never changes. Each
                    // call therefore adds the current token once, instead of stacking a second
                    // Token arg that ValidateHttpArgs in CreateUri would reject as a duplicate
                    // key.
                    requestData = HttpRequestData.From(_RequestData);
                    requestData.HttpArgs.Add(new HttpArg("Token", ApplicationManager2.Token));
                }

                // Each call builds its own client, disposed when the call ends, so the appkey and
                // per-request headers added to DefaultRequestHeaders are not carried over from an
                // earlier call.
                using HttpClient client = _HttpClient = new HttpClient();
                _HttpClient.DefaultRequestHeaders.Add
                (
                    "appkey",
                    ApplicationManager2.Info.Key
                );

                foreach (KeyValuePair<string, string> pair in requestData.Headers)
                {
                    _HttpClient.DefaultRequestHeaders.Add(pair.Key, pair.Value);
                }

                Uri uri;
                // A URL already holding '_=' (the timestamp arg that CreateUri appends) is used
                // exactly as given, with no args or signature added. Any other URL goes through
                // CreateUri for its query and sign.
                if (!requestData.Url.Contains("_="))
                {
                    uri = requestData.CreateUri();
                }
                else
                {
                    uri = new Uri(requestData.Url);
                }

                HttpResponseMessage response = null;

                try
                {
                    // EnsureSuccessStatusCode throws on a non-success status. The catch below
                    // therefore sees either no response (the send itself failed) or a response
                    // that carries the failing status.
                    response = await _HttpClient.GetAsync(uri, _cancellationTokenSource.Token);
                    response.EnsureSuccessStatusCode();
                }
                catch (Exception ex)
                {
                    // The error dialog is posted to the UI thread without awaiting it, so the
                    // error result is returned at once.
                    CoreApplication.MainView.Dispatcher.RunAsync
                    (
                        Windows.UI.Core.CoreDispatcherPriority.Normal,
                        () => ExceptionHelper.ShowError("Http请求出现问题", ex)
                    );

                    // With no response the result is the generic HttpException code. Otherwise the
                    // HTTP status and reason become the error, e.g. status 404 gives code 404 with
                    // "Not Found".
                    if (response == null)
                        return AsyncResult.Package<TResult>
                        (
                            Error.Throw(ErrorCode.HttpException)
                        );

                    else
                        return AsyncResult.Package<TResult>
                        (
                            new AsyncError2((int)response.StatusCode, response.ReasonPhrase, null)
                        );
                }

                try
                {
                    // The base OnHttpResponseHandler returns default(TResult), so without an
                    // override every response ends as the Unknown error below.
                    TResult result = OnHttpResponseHandler(response, handler);

                    // NOTE: 确保返回值不为null
                    if (result == null)
                        result = AsyncResult.Package<TResult>
                        (
                            Error.Throw(ErrorCode.Unknown)
                        );

                    return result;
                }
                catch (Exception ex)
                {
                    // Unlike the transport path, this path awaits the dispatcher call before
                    // returning. It wraps the exception's HResult, message and the exception
                    // itself in AsyncError2.
                    await CoreApplication.MainView.Dispatcher.RunAsync
                    (
                        Windows.UI.Core.CoreDispatcherPriority.Normal,
                        async () => await ExceptionHelper.ShowError("返回内容有问题", ex)
                    );

                    return AsyncResult.Package<TResult>
                    (
                        new AsyncError2(ex.HResult, ex.Message, ex)
                    );
                }
                finally
                {
                    response.Dispose();
                }

            });

            return task;
        }

        /// <summary>
        /// 处理远程服务器返回的内容。
        /// </summary>
        /// <param name="response">
        /// 远程服务器返回的内容。
        /// </param>
        /// <param name="handler">
        /// 用于处理远程服务器响应的回调方法。
        /// </param>
        /// <returns>
        /// 用于包装请求响应内容处理结果的异步结果对象。
        /// </returns>
        protected virtual TResult OnHttpResponseHandler
            (HttpResponseMessage response, HttpResponseHandler<TResult, TResponse> handler)
        {
            return default(TResult);
        }
    }
}
