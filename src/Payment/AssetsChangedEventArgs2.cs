/*
 * Event data listing changed assets. The given sequence is stored without copying, so each call to
 * GetAssetsCount or GetAssetElementAt may enumerate it again and sees any later change to its
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SeldaLor.Payment
{
    /// <summary>
    /// 包含在添加新GameAsset时通常与Store.AssetsChanged事件一起发送的信息。
    /// </summary>
    public sealed partial class AssetsChangedEventArgs2 : IAssetsChangedEventArgsClass
    {
        internal IEnumerable<PaymentAsset> Assets { get; private set; }

        #region Constructor

        internal AssetsChangedEventArgs2(IEnumerable<PaymentAsset> assets)
        {
            if (assets == null) throw new ArgumentNullException("assets");
            this.Assets = assets;
        }

        #endregion

        #region Members

        /// <summary>
        /// 返回发送AssetsChanged事件的原因。
        /// </summary>
        /// <param name="i">要返回的原因的索引位置。</param>
        /// <returns>发送AssetsChanged事件的原因。</returns>
        public PaymentAsset GetAssetElementAt(int i)
        {
            // ElementAt throws ArgumentOutOfRangeException when i is negative or not less than the
            // count, e.g. i = 3 with three assets.
            return Enumerable.ElementAt(Assets, i);
        }

        /// <summary>
        /// 返回已添加的GameAsset数目。
        /// </summary>
        /// <returns>已添加的GameAsset数。</returns>
        public int GetAssetsCount()
        {
            // Count uses the collection's own count when it has one; otherwise it walks the whole
            // sequence.
            return Enumerable.Count(Assets);
        }

        #endregion
    }
}
