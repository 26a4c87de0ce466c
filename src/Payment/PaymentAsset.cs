/*
 * Represents a purchased asset by its Id and reports its use to the server. ReportFulfillmentAsync
 * exposes a thread-pool task as a Windows Runtime async operation. That task calls
 * AssetService.UseAssetAsync with the Id and returns its result.
 */
using System;
using SeldaLor.Service;
using System.Threading.Tasks;
using Windows.Foundation;

namespace SeldaLor.Payment
{
    /// <summary>
    /// 表示用户购买的GameAsset。
    /// </summary>
    public sealed class PaymentAsset : IAssetClass
    {
        #region Constructors

        internal PaymentAsset() { }

        #endregion

        #region Members

        /// <summary>
        /// 获取或设置GameAsset的Id。
        /// </summary>
        internal String Id { get; set; }

        public String Comment { get; internal set; }

        public Int32 Count { get; internal set; }

        internal DigitalGood Goods { get; set; }

        /// <summary>
        /// 创建一个异步操作用于报告已经履行了这种商品。
        /// </summary>
        /// <returns>
        /// 报告商品已经履行的异步操作。
        /// </returns>
        public IAsyncOperation<IAsyncResult> ReportFulfillmentAsync()
        {
            return Task.Run<IAsyncResult>(this.ReportFulfillmentAsyncTask).AsAsyncOperation();
        }

        private async Task<IAsyncResult> ReportFulfillmentAsyncTask()
        {
            AssetService assetService = new AssetService();

            AsyncResult result = await assetService.UseAssetAsync(Id);
            // The cached entry for this Id is removed only when the result is not completed; a
            // completed result leaves the cache as it is.
            if (!result.IsCompleted)
                PaymentManager2.RemoveCache(this.Id);

            return result;
        }
        #endregion


    }
}
