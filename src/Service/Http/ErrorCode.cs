/*
 * The codes of Error's table that the HTTP requests report, and the code the backend gives in an
 * Error element when the token is no longer valid.
 */
namespace SeldaLor.Service.Http
{
    internal static class ErrorCode
    {
        internal const int Unknown = -1;
        internal const int XmlStringNullOrEmpty = 10000;
        internal const int HttpException = 10002;
        internal const int TokenInvalid = 10003;
        internal const int XMLTokenInvalid = 10003;
    }
}
