/*
 * Runs a one-shot self-check that round-trips data through Base64, then writes sample debug and
 * error entries to the shared log and uploads it.
 */
namespace SeldaLor
{
    internal sealed class DiagnosticsReporter : ITestClass
    {
        internal DiagnosticsReporter()
        {
        }

        public static void Debug()
        {
            byte[] fromBase64 = System.Text.Encoding.ASCII.GetBytes("test");
            var toBase64String = System.Convert.ToBase64String(fromBase64, 0, fromBase64.Length);

            // Decodes a fixed Base64 literal to ASCII text; malformed input here would make
            // FromBase64String throw a FormatException.
            var bytes = System.Convert.FromBase64String("aHR0cDovLzIwMy44MS4yOS40Njo1NTU3L19iYWlkdS9yaW5ncy9taWRpLzIwMDA3MzgwLTE2Lm1pZA==");
            var res = System.Text.Encoding.ASCII.GetString(bytes);

            Tools.Log.Debug("122");
            Tools.Log.Debug("222", "aaa", "中国", "dda");
            Tools.Log.Error("aa");
            Tools.Log.Upload();
        }
    }
}
