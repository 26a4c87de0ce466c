/*
 * Event data for a payment call, built from its content text. Null content throws
 * ArgumentNullException, while an empty string is accepted.
 */
using System;

namespace SeldaLor.Payment
{
    /// <summary>
    /// 包含在调用 ms_paying 函数时通常与支付事件一起发送的信息。
    /// </summary>
    public sealed partial class PayingEventArgs : IMSPayingEventArgsClass
    {
        public String Content { get; private set; }

        #region Constructors

        internal PayingEventArgs(String content)
        {
            if (content == null) throw new ArgumentNullException("ms_Paying content");
            this.Content = content;
        }

        #endregion
    }
}
