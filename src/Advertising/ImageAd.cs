/*
 * An image advertisement with a cache check: HaveCacheAsync asks the shared image cache container
 * whether the ad's Source is already stored.
 */
using SeldaLor.Advertising.UI;
using System;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.System;
using Windows.UI.Core;

namespace SeldaLor.Advertising
{
    class ImageAd : Advertisement
    {
        internal ImageAd()
        {
           
        }

        /// <summary>
        /// 图片广告是否缓存
        /// </summary>
        /// <returns></returns>
        internal async Task<bool> HaveCacheAsync()
        {
            return await ImageCacheContainer.Container.HaveCacheAsync(Source);
        }
    }
}
