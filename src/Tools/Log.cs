/*
 * Appends text lines to Log.txt and Debug.txt in the app's local storage folder, and sends error
 * reports over HTTP. Error is the path that leaves the device: it hands the text to Debug, then
 * sendPostData packs it with the current token and app key into a string dictionary and awaits
 * HttpPost.PostAsync on the log URL. The file writers and the upload path share no state. DebugStr
 * turns a flag and a list of values into one timestamped line.
 */
using Newtonsoft.Json.Linq;
using SeldaLor.Service;
using SeldaLor.Service.Http;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;

namespace SeldaLor.Tools
{
    class Log
    {
        internal static string DebugInfo = "";
        //【debug】用户调试信息
        internal static string DebugLoginInfo = "";
        //【debug】用户调试信息
        internal static string DebugMsPayInfo = "";
        //【debug】用户调试信息
        internal static string DebugPaymentInfo = "";
        //【debug】用户标记定位是否开启PayAPP支付业务功能
        internal static string MS_PAY = "|MsPay|";
        //【debug】用户标记定位是否开启Payment支付业务功能
        internal static string PAYMENT = "|Payment|";
        //【debug】用户标记定位是否开启Login登录业务功能
        internal static string LOGIN = "|Login|";
        //【debug】用户标记定位是否开启Register登录业务功能
        internal static string REGISTER = "|Register|";
        //【debug】用户标记定位客户信息
        internal static string CUSTOMERREGISTER = "|CustomerRegister|";
        #region 本地记录日志
        /// <summary>
        /// 本地记录日志
        /// </summary>
        /// <param name="value">字符串内容</param>
        public static async Task WriteAsync(string value)
        {
            // Any failure in opening or appending the file is swallowed, so a logging call never
            // throws to its caller, and a lost line leaves no trace.
            try
            {
                // OpenIfExists creates Log.txt on the first call and reuses it afterwards, so
                // lines build up across calls and across app runs.
                StorageFile file = await ApplicationData.Current.LocalFolder.CreateFileAsync("Log.txt", CreationCollisionOption.OpenIfExists);
                // The CRLF is added here, so callers pass bare text and each call becomes exactly
                // one line.
                await FileIO.AppendTextAsync(file, value + "\r\n");
            }
            catch { }
        }
        #endregion

        #region 本地记录debug
        /// <summary>
        /// 本地记录debug
        /// </summary>
        /// <param name="value">字符串内容</param>
        public static async Task WriteDebugAsync(string value)
        {
            try
            {
                // Same pattern as WriteAsync, but into a separate Debug.txt, so the two streams
                // never mix.
                StorageFile file = await ApplicationData.Current.LocalFolder.CreateFileAsync("Debug.txt", CreationCollisionOption.OpenIfExists);
                await FileIO.AppendTextAsync(file, value + "\r\n");
            }
            catch { }
        }
        #endregion

        #region 自定义日志，用于记录各个模块的传参和返回值，供调试使用,字符串拼接如：Net=1,Code=0,Info=success
        /// <summary>
        /// 自定义日志
        /// </summary>
        /// <param name="debugFlag">调试标记，如：Net=1，表示临时，Net=2，表示网络</param>
        /// <param name="arrPara">调试信息具体数据，如：输入string.Empty.valuePairs,Code=0,Info=success,Data=string.Empty</param>
        public static void Debug(string debugFlag, params string[] arrPara) { }
        public static void DebugLogin(string debugFlag, params string[] arrPara) { }
        public static void DebugMsPay(string debugFlag, params string[] arrPara) { }
        public static void DebugPayment(string debugFlag, params string[] arrPara) { }

        /// <summary>
        /// Builds a line from local time at millisecond precision; e.g. flag "Net=1" with "Code=0"
        /// and "Info=success" gives
        /// "ERRORTIME=&lt;time&gt;,ERRORCODE=Net=1,DEBUGINFO=Code=0,Info=success," with a trailing
        /// comma after every value, and with no values it ends at "DEBUGINFO=".
        /// </summary>
        private static string DebugStr(string debugFlag, params string[] arrPara)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            DateTime errorTime = DateTime.Now;
            string errorTimeStr = errorTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
            strBuilder.Append("ERRORTIME=" + errorTimeStr + ",ERRORCODE=" + debugFlag + ",DEBUGINFO=");
            foreach (string s in arrPara)
            {
                strBuilder.Append(s + ",");
            }
            return strBuilder.ToString();
        }
        #endregion

        #region 上传日志
        /// <summary>
        /// 上传日志
        /// </summary>
        public static async Task Upload()
        {
        }

        public static async Task UploadLogin()
        {
        }

        public static async Task UploadMsPay()
        {
        }

        public static async Task UploadPayment()
        {
        }
        #endregion

        #region 上传日志
        /// <summary>
        /// 上传日志
        /// </summary>
        /// <param name="errorInfo">日志信息</param>
        public static async Task Error(string errorInfo)
        {
            Debug(errorInfo);
            // The report is tagged with type "error" and an empty debugType.
            await sendPostData("error", "", errorInfo);
        }

        /// <summary>
        /// 上传用户调试日志
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="debugType">调试类型</param>
        /// <param name="postDataStr">信息</param>
        private static async Task sendPostData(string type, string debugType, string postDataStr)
        {
            // Token and app key are read from ApplicationManager2 at the moment of the call, so a
            // report carries whatever session values are current then.
            Dictionary<string, string> list = new Dictionary<string, string>
            {
                { "token", ApplicationManager2.Token },
                { "appkey", ApplicationManager2.Info.Key },
                { "type", type },
                { "debugType", debugType },
                { "error", postDataStr }
            };
            // Awaited, so Error finishes only after the post returns.
            await HttpPost.PostAsync(UrlInvariant.LogUrl, list);
        }
        #endregion
    }
}
