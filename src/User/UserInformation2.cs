/*
 * Holds the signed-in player's account name, the phone, email and login-password flags, and the
 * extra account strings. Sign-in status is computed from Id, not stored. Clear nulls Id along with
 * Token, the account and the flags, so IsSignedIn becomes false afterwards.
 */
using System;
using SeldaLor.User;

namespace SeldaLor.User
{
    [Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
    [Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.Version(17301504u)]
    public sealed partial class UserInformation2:IUserInformationClass
    {
        /// <summary>
        /// Starts as an empty string, but Clear sets it to null, so readers of Account may see
        /// either value.
        /// </summary>
        string _Account="";

        internal UserInformation2()
        {

        }

        /// <summary>
        /// 是否绑定手机
        /// </summary>
        internal bool BindPhone { set; get; }
        /// <summary>
        /// 是否绑定邮箱
        /// </summary>
        internal bool BindEmail { set; get; }
        /// <summary>
        /// 是否开启登录密码
        /// </summary>
        internal bool PasswordProtected { set; get; }

        /// <summary>
        /// True whenever Id is non-null and non-empty, so an empty Id counts as signed out.
        /// </summary>
        public bool IsSignedIn
        {
            get { return !string.IsNullOrEmpty(Id); }
        }

        public string Account
        {
            get { return _Account; }
            internal set { _Account = value; }
        }


        internal string Id { set; get; }

        internal string Token { set; get; }

        internal string Account1 { set; get; }

        internal string Account2 { set; get; }

        internal string Account3 { set; get; }

        /// <summary>
        /// Account1, Account2 and Account3 are not reset here and keep their values across a clear.
        /// </summary>
        internal void Clear()
        {
            Account = null;
            BindPhone = false;
            BindEmail = false;
            PasswordProtected = false;
            Id = null;
            Token = null;
        }

        /// <summary>
        /// A null Account, Id or Token shows as empty text, because string concatenation treats
        /// null as empty.
        /// </summary>
        public override string ToString()
        {
            return "UserInformation[Account=" + Account +
                ",BindPhone=" + BindPhone +
                ",BindEmail=" + BindEmail +
                ",PasswordProtected="+ PasswordProtected +
                ",Id="+ Id +
                ",Token="+ Token +
                "]";
        }
    }
}
