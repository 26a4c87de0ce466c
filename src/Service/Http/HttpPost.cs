/*
 * Sends form posts whose body is encoded as application/x-www-form-urlencoded key=value pairs.
 * PostAsync awaits the request and returns nothing to the caller. Post blocks the calling thread
 * until the response arrives and returns the body text. Both create a new HttpClient per call,
 * dispose it with the response, and report failures through ExceptionHelper instead of throwing.
 */
using SeldaLor.Tools;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SeldaLor.Service.Http
{
    class HttpPost
    {
        /// <summary>
        /// Exceptions are caught and reported, including the one FormUrlEncodedContent raises for a
        /// null data dictionary, so the returned task completes normally.
        /// </summary>
        public static async Task PostAsync(string url, Dictionary<string,string> data)
        {
            try
            {
                using HttpClient http = new HttpClient();
                var content = new FormUrlEncodedContent(data);
                // 使用FormUrlEncodedContent，会把form表单的键值对按照 key=value格式组织起来
                using var response = await http.PostAsync(url, content);
                // 先拿到响应头信息
                if (response.IsSuccessStatusCode)
                {
                    // 获取响应字符串
                    var result = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                 await ExceptionHelper.ShowError(nameof(HttpPost) + "_" + nameof(Post), ex);
            }
            
        }

        public static string Post(string url, Dictionary<string, string> data)
        {
            // Starts empty, so a non-success status or a caught exception returns "" rather than
            // null.
            string result = "";
            try
            {
                using HttpClient http = new HttpClient();
                var content = new FormUrlEncodedContent(data);
                // 使用FormUrlEncodedContent，会把form表单的键值对按照 key=value格式组织起来
                using var response =  http.PostAsync(url, content).GetAwaiter().GetResult();
                // 先拿到响应头信息
                if (response.IsSuccessStatusCode)
                {
                    result =  response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    return result;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.ShowError(nameof(HttpPost) + "_" + nameof(Post), ex);
                return result;
            }
            return result;
        }

    }
}
