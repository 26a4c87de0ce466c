/*
 * Wraps an account-creation attempt as an IAsyncResult whose completion depends only on whether an
 * error was supplied.
 */
using System;

namespace SeldaLor.User
{
    internal sealed partial class NewAccountAsyncResult2 : IAsyncResult, INewAccountAsyncResultClass
    {
        internal NewAccountAsyncResult2(string _account, string _pwd, NewAccountError error)
        {
            Account = _account;
            Pwd = _pwd;
            Error = error;
        }

        public NewAccountError Error { get; private set; }
        internal string Account { get; private set; }
        internal string Pwd { get; private set; }
        public bool IsCompleted
        {
            get
            {
                // A null error means success, and any non-null error keeps IsCompleted false.
                return Error == null;
            }
        }
        public override string ToString()
        {
            if (this.IsCompleted == true)
            {
                return string.Format("IsCompleted: {0}", IsCompleted);
            }
            // The error's own text follows on a new line after the completion state.
            return string.Format("IsCompleted: {0} \r\n{1}", IsCompleted, Error);
        }
    }
}
