/*
 * Pairs an ad error kind with an exception that describes it. Instances are built only through the
 * static MakeArgs factories, and the properties can be set only inside the class, so a value does
 * not change after construction.
 */
using SeldaLor.Bubble;
using System;

namespace SeldaLor.Advertising
{

    public sealed partial class AdErrorArgs
    {
        private AdErrorArgs(Exception ex)
        {
            // A null exception is rejected with ArgumentException, so Exception is never null on a
            // built instance.
            if (ex == null)
            {
                throw new ArgumentException();
            }
            ErrorCode = AdErrorKind.Unknown;
            Exception = ex;
        }

        private AdErrorArgs(AdErrorKind code, string message)
        {
            ErrorCode = code;
            // The text is wrapped in a new Exception so callers read every error the same way,
            // through the Exception property.
            Exception = new Exception(message);    
        }

        private AdErrorArgs(AdErrorKind code, Exception ex)
        {
            if (ex == null)
            {
                throw new ArgumentException();
            }
            ErrorCode = code;
            Exception = ex;
        }

        internal AdErrorKind ErrorCode { get; private set; }

        internal Exception Exception { get; private set; }

        internal static AdErrorArgs MakeArgs(AdErrorKind code, string message) => new AdErrorArgs(code, message);
        
        internal static AdErrorArgs MakeArgs(AdErrorKind code, Exception ex) => new AdErrorArgs(code, ex);
        
        private static AdErrorArgs MakeArgs(Exception ex) => new AdErrorArgs(ex);

    }
}
