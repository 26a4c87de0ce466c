/*
 * Declares the result that every awaitable SDK call completes with. IsCompleted is true when no
 * error came back; Error, read inside the SDK, then holds the code and message.
 */
namespace SeldaLor
{
    public interface IAsyncResult
    {
        bool IsCompleted { get; }

        internal AsyncError2 Error { get; }
    }
}
