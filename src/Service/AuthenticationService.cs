/*
 * Wraps the server calls for sign-in, sign-up, sign-out, the user profile, verification codes and
 * binding a phone or email to an account. Each method checks its required strings before starting
 * work. It builds an HttpRequestData for a UrlInvariant address and adds named HttpArg pairs. It
 * then awaits HttpXmlRequest.RequestAsync on a thread-pool task, passing the XmlParser method that
 * turns the reply into a result object. The class holds no state of its own and enforces no order
 * between calls; only AllowRegisterAsync reads shared state, ApplicationManager2.Token.
 */
using SeldaLor.Service.Http;
using SeldaLor.User;
using SeldaLor.Utilities;
using System;
using System.Threading.Tasks;
using Windows.Data.Xml.Dom;

namespace SeldaLor.Service
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of concurrent calls.
    /// </summary>
    internal class AuthenticationService
    {
        internal AuthenticationService()
        {
        }

        /// <summary>
        /// Sends no arguments and parses with ParseUserInfo, the same parser used by sign-in,
        /// sign-out and sign-up.
        /// </summary>
        internal Task<AsyncResult> GetUserProfileAsync()
        {
            // Task.Run with an async lambda unwraps the inner task, so callers await a single
            // Task<AsyncResult> rather than a nested task.
            return Task.Run(async () =>
            {
                return await new HttpXmlRequest<AsyncResult>(new HttpRequestData(UrlInvariant.GetUserProfileUrl)).RequestAsync(XmlParser.ParseUserInfo);
            });
        }

        /// <summary>
        /// Argument checks run before Task.Run, so an empty or whitespace-only value such as "  "
        /// throws ArgumentException at the call itself rather than inside the returned task.
        /// </summary>
        internal Task<AsyncResult> SignInAsync(string account, string password)
        {
            if (string.IsNullOrWhiteSpace(account))
                throw new ArgumentException(nameof(account));
            if (string.IsNullOrWhiteSpace(password))
                throw new ArgumentException(nameof(password));

            return Task.Run(async () =>
            {
                HttpRequestData requestDataObj = new HttpRequestData(UrlInvariant.SignInUrl);

                requestDataObj.HttpArgs.Add(new HttpArg("Account", account));
                // The password is sent only as the StrHelper.Md5Hash output; NormalSignUpAsync
                // hashes the same way, so changing one without the other would send differently
                // shaped passwords to sign-in and sign-up.
                requestDataObj.HttpArgs.Add(new HttpArg("Password", StrHelper.Md5Hash(password)));

                return await new HttpXmlRequest<AsyncResult>(requestDataObj).RequestAsync(XmlParser.ParseUserInfo);
            });
        }
         
        /// <summary>
        /// Needs no parameters; the request carries the current application token instead.
        /// </summary>
        internal Task<AsyncResult> AllowRegisterAsync()
        {
            return Task.Run(async () =>
            {
                HttpRequestData requestDataObj = new HttpRequestData(UrlInvariant.AllowRegisterUrl);
                // The token is read inside the lambda, so it is the value of
                // ApplicationManager2.Token when the thread-pool task runs, not when the method is
                // called.
                requestDataObj.HttpArgs.Add(new HttpArg("token", ApplicationManager2.Token));
                return await new HttpXmlRequest<AsyncResult>(requestDataObj).RequestAsync(XmlParser.ParseAllowRegister);
            });
        }

        /// <summary>
        /// Only from, userid, userkey and hash are checked; msign is added to the request exactly
        /// as given, including null or empty.
        /// </summary>
        internal Task<AsyncResult> SignInFromPrivinia(string from, string userid, string userkey, string hash, string msign)
        {
            if (string.IsNullOrWhiteSpace(from))
                throw new ArgumentException(nameof(from));
            if (string.IsNullOrWhiteSpace(userid))
                throw new ArgumentException(nameof(userid));
            if (string.IsNullOrWhiteSpace(userkey))
                throw new ArgumentException(nameof(userkey));
            if (string.IsNullOrWhiteSpace(hash))
                throw new ArgumentException(nameof(hash));

            return Task.Run<AsyncResult>(async () =>
            {
                HttpRequestData requestObj = new HttpRequestData(UrlInvariant.PriviniaSignInUrl);

                requestObj.HttpArgs.Add(new HttpArg("from", from));
                requestObj.HttpArgs.Add(new HttpArg("userid", userid));
                requestObj.HttpArgs.Add(new HttpArg("userkey", userkey));
                requestObj.HttpArgs.Add(new HttpArg("hash", hash));
                requestObj.HttpArgs.Add(new HttpArg("msign", msign));

                return await new HttpXmlRequest<AsyncResult>(requestObj).RequestAsync(XmlParser.ParseUserInfo);
            });
        }

        /// <summary>
        /// Returns a UrlAsyncResult rather than an AsyncResult, so its reply goes through the
        /// dedicated ParsePriviniaUrl parser.
        /// </summary>
        internal Task<UrlAsyncResult> GetPriviniaUrlAsync()
        {
            return Task.Run(async () =>
            {
                return await new HttpXmlRequest<UrlAsyncResult>(new HttpRequestData(UrlInvariant.GetPriviniaUrl)).RequestAsync(XmlParser.ParsePriviniaUrl);
            });
        }

        internal Task<AsyncResult> SignOutAsync()
        {
            return Task.Run(async () =>
            {
                return await new HttpXmlRequest<AsyncResult>(new HttpRequestData(UrlInvariant.SignOutUrl)).RequestAsync(XmlParser.ParseUserInfo);
            });
        }

        /// <summary>
        /// Uses the same "Account" and "Password" keys and the same hashing as SignInAsync but
        /// posts to the sign-up address.
        /// </summary>
        internal Task<AsyncResult> NormalSignUpAsync(string account, string password)
        {
            if (string.IsNullOrWhiteSpace(account))
                throw new ArgumentException(nameof(account));
            if (string.IsNullOrWhiteSpace(password))
                throw new ArgumentException(nameof(password));

            return Task.Run(async () =>
            {
                HttpRequestData requestObj = new HttpRequestData(UrlInvariant.NormalSignUpUrl);

                requestObj.HttpArgs.Add(new HttpArg("Account", account));
                requestObj.HttpArgs.Add(new HttpArg("Password", StrHelper.Md5Hash(password)));

                return await new HttpXmlRequest<AsyncResult>(requestObj).RequestAsync(XmlParser.ParseUserInfo);
            });
        }

        /// <summary>
        /// The reply is parsed by ParseGetCode, which is separate from the parser that
        /// PhoneSignUpAsync uses for its reply.
        /// </summary>
        internal Task<AsyncResult> GetCodeAsync(string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                throw new ArgumentException(nameof(phoneNumber));

            return Task.Run(async () =>
            {
                HttpRequestData requestObj = new HttpRequestData(UrlInvariant.GetCodeUrl);
                requestObj.HttpArgs.Add(new HttpArg("PhoneNumber", phoneNumber));

                return await new HttpXmlRequest<AsyncResult>(requestObj).RequestAsync(XmlParser.ParseGetCode);
            });
        }

        /// <summary>
        /// The verification code is sent as typed, unhashed, together with the same "PhoneNumber"
        /// key that GetCodeAsync uses.
        /// </summary>
        internal Task<AsyncResult> PhoneSignUpAsync(string phoneNumber, string code)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                throw new ArgumentException(nameof(phoneNumber));
            if (string.IsNullOrWhiteSpace(code))
                throw new ArgumentException(nameof(code));

            return Task.Run(async () =>
            {
                HttpRequestData requestObj = new HttpRequestData(UrlInvariant.PhoneSignUpUrl);

                requestObj.HttpArgs.Add(new HttpArg("PhoneNumber", phoneNumber));
                requestObj.HttpArgs.Add(new HttpArg("Code", code));

                return await new HttpXmlRequest<AsyncResult>(requestObj).RequestAsync(XmlParser.ParseUserInfo);
            });
        }

        /// <summary>
        /// Sends no arguments and yields a NewAccountAsyncResult2 built by ParseNewAccount.
        /// </summary>
        internal Task<NewAccountAsyncResult2> GetNewAccountAsync()
        {
            return Task.Run(async () =>
            {
                return await new HttpXmlRequest<NewAccountAsyncResult2>(new HttpRequestData(UrlInvariant.GetNewAccount)).RequestAsync(XmlParser.ParseNewAccount);
            });
        }

        /// <summary>
        /// Uses lowercase keys "tel" and "flag", unlike the "PhoneNumber" key in the sign-up calls;
        /// key spelling is per endpoint and must not be unified.
        /// </summary>
        internal Task<AsyncResult> GetCodeInBindPhoneAsync(string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                throw new ArgumentException(nameof(phoneNumber));

            return Task.Run(async () =>
            {
                HttpRequestData requestObj = new HttpRequestData(UrlInvariant.GetCodeInBindPhone);

                requestObj.HttpArgs.Add(new HttpArg("tel", phoneNumber));
                // The flag value is the fixed string "1", shared with GetCodeInBindEmailAsync.
                requestObj.HttpArgs.Add(new HttpArg("flag", "1"));

                return await new HttpXmlRequest<AsyncResult>(requestObj).RequestAsync(XmlParser.ParseNewResult);
            });
        }

        /// <summary>
        /// Mirrors GetCodeInBindPhoneAsync with an "email" key in place of "tel", the same flag and
        /// the ParseNewResult parser.
        /// </summary>
        internal Task<AsyncResult> GetCodeInBindEmailAsync(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                throw new ArgumentException(nameof(email));

            return Task.Run(async () =>
            {
                HttpRequestData requestObj = new HttpRequestData(UrlInvariant.GetCodeInBindEmail);

                requestObj.HttpArgs.Add(new HttpArg("email", email));
                requestObj.HttpArgs.Add(new HttpArg("flag", "1"));

                return await new HttpXmlRequest<AsyncResult>(requestObj).RequestAsync(XmlParser.ParseNewResult);
            });
        }

        /// <summary>
        /// Unlike the sign-in calls, the reply goes through ParseNewResult rather than
        /// ParseUserInfo; the key here is "phonenumber" in lowercase.
        /// </summary>
        internal Task<AsyncResult> BindPhoneAndSignInAsync(string phoneNumber, string code)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                throw new ArgumentException(nameof(phoneNumber));
            if (string.IsNullOrWhiteSpace(code))
                throw new ArgumentException(nameof(code));

            return Task.Run<AsyncResult>(async () =>
            {
                HttpRequestData requestObj = new HttpRequestData(UrlInvariant.BindPhoneAndSignIn);
                requestObj.HttpArgs.Add(new HttpArg("phonenumber", phoneNumber));
                requestObj.HttpArgs.Add(new HttpArg("code", code));

                return await new HttpXmlRequest<AsyncResult>(requestObj).RequestAsync(XmlParser.ParseNewResult);
            });
        }

        /// <summary>
        /// Pairs with GetCodeInBindEmailAsync: the code obtained there is sent here with the same
        /// "email" key, and the reply is parsed by ParseNewResult.
        /// </summary>
        internal Task<AsyncResult> BindEmailAndSignInAsync(string email, string code)
        {
            if (string.IsNullOrWhiteSpace(email))
                throw new ArgumentException("Email");
            if (string.IsNullOrWhiteSpace(code))
                throw new ArgumentException(nameof(code));

            return Task.Run<AsyncResult>(async () =>
            {
                HttpRequestData requestObj = new HttpRequestData(UrlInvariant.BindEmailAndSignIn);
                requestObj.HttpArgs.Add(new HttpArg("email", email));
                requestObj.HttpArgs.Add(new HttpArg("code", code));

                return await new HttpXmlRequest<AsyncResult>(requestObj).RequestAsync(XmlParser.ParseNewResult);
            });
        }
    }
}
