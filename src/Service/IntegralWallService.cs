/*
 * Fetches and updates reward-wall and advertising tasks. Each method builds request data for its
 * endpoint and may add the completed-task list as the lstadvertkey argument through AppendHttpArg.
 * It then runs the HttpXmlRequest on the thread pool, where Task.Run unwraps the inner task so
 * callers await the parsed result directly. Scan and reward-wall requests share the ParseWallTasks
 * parser, while ad tasks and status updates each use their own.
 */
using SeldaLor.Advertising;
using SeldaLor.Service.Http;
using SeldaLor.Utilities;
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel;

namespace SeldaLor.Service
{
    class IntegralWallService
    {
        public IntegralWallService()
        {
        }

        /// <summary>
        /// A null completedTasks is sent as an empty lstadvertkey value, because HttpArg replaces
        /// null with an empty string.
        /// </summary>
        internal Task<AdTasksAsyncResult> ScanTasksAsync(string completedTasks)
        {
            return Task.Run(() =>
            {

                HttpRequestData requestData = new HttpRequestData(UrlInvariant.ScanTasksUrl);


                AppendHttpArg(requestData, completedTasks);

                HttpXmlRequest<AdTasksAsyncResult> request = new HttpXmlRequest<AdTasksAsyncResult>(requestData);
                return request.RequestAsync(XmlParser.ParseWallTasks);
            });
        }

        /// <summary>
        /// Same request shape as ScanTasksAsync; only the endpoint differs.
        /// </summary>
        internal Task<AdTasksAsyncResult> GetJifenTasksAsync(string completedTasks)
        {
            return Task.Run(() =>
            {

                HttpRequestData requestData = new HttpRequestData(UrlInvariant.JifenTasksUrl);


                AppendHttpArg(requestData, completedTasks);

                HttpXmlRequest<AdTasksAsyncResult> request = new HttpXmlRequest<AdTasksAsyncResult>(requestData);
                return request.RequestAsync(XmlParser.ParseWallTasks);
            });
        }

        internal Task<AdTasksAsyncResult> GetAdTasksAsync()
        {
            return Task.Run(() =>
            {
                // No arguments are added; the endpoint alone selects the ad task list.
                HttpXmlRequest<AdTasksAsyncResult> request = new HttpXmlRequest<AdTasksAsyncResult>(new HttpRequestData(UrlInvariant.GetAdTasksUrl));
                return request.RequestAsync(XmlParser.ParseAdTasks);
            });
        }

        internal Task<AsyncResult> UpdateAdTaskAsync(string completedTasks)
        {
            // The check runs before Task.Run, so a null list throws to the caller at once instead
            // of producing a faulted task.
            if (completedTasks == null)
            {
                throw new ArgumentNullException("completedTasks");
            }

            return Task.Run(() =>
            {
                HttpRequestData requestData = new HttpRequestData(UrlInvariant.UpdateAdTaskStatusUrl);

                AppendHttpArg(requestData, completedTasks);

                HttpXmlRequest<AsyncResult> request = new HttpXmlRequest<AsyncResult>(requestData);
                return request.RequestAsync(XmlParser.ParseUpdateAdTaskStatus);
            });
        }

        private void AppendHttpArg(HttpRequestData requestData, string completedTasks)
        {
            if (requestData == null)
            {
                throw new ArgumentNullException();
            }

            requestData.HttpArgs.Add(new HttpArg("lstadvertkey", completedTasks));

        }
    }
}
