/*
 * Fetches one ad reward by Id on a background task through AdvertisingService. When the result
 * reports failure, it removes the cached entry for that Id before returning the result.
 */
using SeldaLor.Service;
using System;
using System.Threading.Tasks;
using Windows.Foundation;

namespace SeldaLor.Advertising
{
    internal sealed class AdReward2 : IAdRewardClass
    {
        internal AdReward2()
        {
        }

        public IAsyncOperation<IAsyncResult> GetAsync()
        {
            return Task.Run<IAsyncResult>(async () =>
            {
                var service = new AdvertisingService();
                var result = await service.GetAdRewardAsync(Id);
                if (!result.IsCompleted)
                {
                    AdvertisingManager2.RemoveCache(Id);
                }
                return result;
            }).AsAsyncOperation();
        }

        internal string Id { get; set; }

        internal double Count { get; set; }

        internal string Content { get; set; }

        internal string Comment { get; set; }
    }
}
