/*
 * Holds the outcome of a sign-in: an optional error and, from the second constructor, the action
 * kind. A null error counts as completed, and ToString reports the action on success or the error
 * otherwise.
 */
using SeldaLor.User;

namespace SeldaLor.User
{
    /// <summary>
    /// Microsoft Account 鉴权结果
    /// </summary>
    public sealed partial class AuthenticationAsyncResult2 : IAsyncResult, IAuthenticationAsyncResultClass
    {
        /// <summary>
        /// This constructor leaves AuthenticationType at its default value.
        /// </summary>
        internal AuthenticationAsyncResult2(NewAccountError error)
        {
            Error = error;
        }

        internal AuthenticationAsyncResult2(AuthenticationAction type, NewAccountError error)
        {
            this.AuthenticationType = type;
            Error = error;
        }

        internal NewAccountError Error { get; private set; }
        AsyncError2 IAsyncResult.Error { get { return Error; } }
        internal AuthenticationAction AuthenticationType { get; private set; }
        /// <summary>
        /// Depends only on the error, so a result built with a null error is completed whatever the
        /// action.
        /// </summary>
        public bool IsCompleted { get { return Error == null; } }
        public override string ToString()
        {
            if (IsCompleted)
            {
                return string.Format("AuthenticationAsyncResult[IsCompleted={0}，AuthenticationType={1}]", IsCompleted,
                    AuthenticationType);
            }
            return string.Format("IsCompleted: {0} \r\n{1}", IsCompleted, Error);
        }
    }
}
