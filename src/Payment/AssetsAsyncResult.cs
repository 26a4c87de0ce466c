/*
 * Carries the asset list from an asset request together with an optional error. IsCompleted is
 * true exactly when Error is null. The constructor rejects a null list, so Assets is never null,
 * even when Error is set.
 */
using System;
using System.Collections.Generic;

namespace SeldaLor.Payment
{
    /// <summary>
    /// 包装一个异步请求Assets的结果。
    /// </summary>
    class AssetsAsyncResult : IAsyncResult
    {
        internal AssetsAsyncResult(IList<PaymentAsset> assets, AsyncError2 error)
        {
            if (assets == null) throw new ArgumentNullException("assets");

            this.Assets = assets;
            this.Error = error;
        }

        /// <summary>
        /// 获取当前异步操作获取到的Asset，失败的话这个值将是null。
        /// </summary>
        internal IList<PaymentAsset> Assets { get; private set; }

        /// <summary>
        /// 获取当前异步操作出现的错误，成功的话这个值将是null。
        /// </summary>
        public AsyncError2 Error { get; private set; }

        /// <summary>
        /// 获取当前异步操作是否成功。
        /// </summary>
        public Boolean IsCompleted { get { return this.Error == null; } }
    }
}
