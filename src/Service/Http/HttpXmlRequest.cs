/*
 * Reads the response body as XML and maps it to a TResult. An empty body, or a root element named
 * Error, becomes an error result built from its Code and Message attributes. Any other root
 * element is passed to the caller's handler. An Error reply with the token-invalid code also
 * clears the stored token and calls ApplicationManager2.Retry before the error is returned.
 */
using SeldaLor.Utilities;
using System;
using Windows.Data.Xml.Dom;
using System.Net.Http;
using System.Threading.Tasks;

namespace SeldaLor.Service.Http
{
    /// <summary>
    /// 表示向远程资源发出Http请求，并指明远程资源响应的内容是Xml格式。
    /// </summary>
    /// <typeparam name="TResult">
    /// 对当前请求的执行结果的类型。
    /// </typeparam>
    internal class HttpXmlRequest<TResult> :
            HttpRequest<TResult, XmlElement> where TResult : IAsyncResult
    {
        /// <summary>
        /// 初始化HttpXmlRequest{TResult}类的新实例。
        /// </summary>
        /// <param name="requestData">
        /// 当前请求包含的资料。
        /// </param>
        internal HttpXmlRequest(HttpRequestData requestData) : base(requestData)
        {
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
        protected override TResult OnHttpResponseHandler
            (HttpResponseMessage response, HttpResponseHandler<TResult, XmlElement> handler)
        {
            HttpContent content = response.Content;

            // The body is read by blocking on Result; this runs inside RequestAsync's thread-pool
            // task, not on the UI thread.
            Task<string> task = Task.Run(() => content.ReadAsStringAsync());

            string xmlString = task.Result;

            if (string.IsNullOrWhiteSpace(xmlString))
                return AsyncResult.Package<TResult>
                (
                    Error.Throw(ErrorCode.XmlStringNullOrEmpty)
                );

            XmlDocument document = new XmlDocument();
            // LoadXml throws on malformed XML, and RequestAsync's catch turns that into an error
            // result.
            document.LoadXml(xmlString);

            XmlElement xmlElement = document.DocumentElement;
            if (xmlElement.TagName == "Error")
            {
                // GetAttribute gives an empty string when Code is missing, and Convert.ToInt32
                // throws on that or on any non-numeric text; RequestAsync reports it as an error
                // result.
                int code = Convert.ToInt32(xmlElement.GetAttribute("Code"));

                // Token无效，重试
                if (code == ErrorCode.XMLTokenInvalid)
                {
                    // The token is cleared before Retry is called. This request is not resent and
                    // still returns the error built below.
                    ApplicationManager2.Token = null;
                    ApplicationManager2.Retry();
                }

                string errorMessage = xmlElement.GetAttribute("Message");
                return AsyncResult.Package<TResult>
                (
                    new AsyncError2(code, errorMessage, null)
                );

            }

            return handler(xmlElement);
        }
    }
}
