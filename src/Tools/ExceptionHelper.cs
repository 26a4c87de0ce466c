/*
 * Builds an error report from a description, stamped with the local time and the OS and SDK
 * versions, and writes it through Log.WriteAsync. Every ShowError overload ends in ShowErrorBase;
 * the ones taking extra strings first join them onto the description with commas. The report also
 * goes to Log.Debug only when an exception is given. ShowErrorAndDebug also debugs the raw
 * description and then uploads the log.
 */
using System;
using System.Text;
using System.Threading.Tasks;

namespace SeldaLor.Tools
{
    class ExceptionHelper
    {
        public static async Task ShowError(string description)
        {
            await ShowErrorBase(description, null);
        }
        public static async Task ShowErrorAndDebug(string description)
        {
            // The report is written first; only then is the raw description debugged and the log
            // uploaded.
            await ShowErrorBase(description, null);
            Log.Debug(description);
            await Log.Upload();
        }

        public static async Task ShowError(string description, params string[] arrPara)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(description);
            // With description "x" and arrPara {"a","b"}, the message becomes "x,a,b"; an empty
            // array leaves the description unchanged.
            foreach (var item in arrPara)
            {
                builder.Append("," + item);
            }
            await ShowError(builder.ToString());
        }

        public static async Task ShowError(string description, Exception ex, params string[] arrPara)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(description);
            foreach (var item in arrPara)
            {
                builder.Append("," + item);
            }
            await ShowError(builder.ToString(), ex);
        }

        public static async Task ShowError(string description, Exception ex)
        {
            await ShowErrorBase(description, ex);
        }

        public static async Task ShowErrorBase(string description, Exception ex)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(description + "\r\n");
            builder.Append("【异常时间】：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\r\n");
            // Any exception from reading device info is swallowed, and an unknown system-version
            // line is appended instead, so the report is still written.
            try
            {
                builder.Append("【系统版本】:" + SeldaLor.Utilities.DeviceInfo.Info.OSVersion + "\r\n");
                builder.Append("【SDK版本】:" + SeldaLor.Utilities.DeviceInfo.Info.SDKVersion + "\r\n");
            }
            catch
            {
                builder.Append("【系统版本】:未知\r\n");
            }
            if (ex != null)
            {
                builder.Append("【异常类型】：" + ex.GetType() + "\r\n");
                builder.Append("【异常信息】:" + ex.Message + "\r\n");
                builder.Append("【异常堆栈】:" + ex.StackTrace + "\r\n");
                Log.Debug(builder.ToString());
            }
            await Log.WriteAsync(builder.ToString());
            await Task.Delay(1);
        }
    }
}
