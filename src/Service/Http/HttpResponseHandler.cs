/*
 * Turns a parsed response body into the request's result.
 */
namespace SeldaLor.Service.Http
{
    internal delegate TResult HttpResponseHandler<TResult, TResponse>(TResponse response);
}
