/*
 * Wraps the AdUnit returned by a service ad request together with its error. IsCompleted is true
 * exactly when no error was supplied, and Unit may be null either way.
 */
using SeldaLor.Service;
using System;

namespace SeldaLor.Advertising
{
    internal class AdUnitAsyncResult : IAsyncResult
    {
        private AsyncError2 _Error;
        internal AdUnitAsyncResult(AdUnit unit, AsyncError2 error)
        {
            Unit = unit;
            _Error = error;
        }

        public AsyncError2 Error
        {
            get { return _Error; }
        }

        public bool IsCompleted
        {
            get
            {
                return _Error == null;
            }
        }

        internal AdUnit Unit { get; private set; }
    }
}
