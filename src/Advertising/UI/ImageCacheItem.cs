/*
 * Record of one cached image: its remote address, local file address and last-use time. After
 * creation, only Refresh can change the time.
 */
using SeldaLor.Tools;
using System;

namespace SeldaLor.Advertising.UI
{
    class ImageCacheItem
    {

        private ImageCacheItem()
        {

        }

        internal Uri OriginalUri
        {
            get;
            private set;
        }

        internal Uri LocalUri
        {
            get;
            private set;
        }

        internal DateTime RefreshTime
        {
            get;
            private set;
        }

        internal void Refresh()
        {
            this.RefreshTime = DateTime.Now;
        }

        /// <summary>
        /// Both addresses are required, and a null for either throws ArgumentException; refreshTime
        /// is stored as given.
        /// </summary>
        internal static ImageCacheItem Create(Uri original, Uri local, DateTime refreshTime)
        {
            if (original == null)
            {
                throw new ArgumentException();
            }
            if (local == null)
            {
                throw new ArgumentException();
            }
            return new ImageCacheItem()
            {
                OriginalUri = original,
                LocalUri = local,
                RefreshTime = refreshTime
            };
        }
    }
}
