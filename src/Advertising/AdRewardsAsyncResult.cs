/*
 * Holds the reward list and error from an ad-rewards fetch. IsCompleted means only that the error
 * is null, so the list may still be null or empty.
 */
using SeldaLor.Service;
using System;
using System.Collections.Generic;

namespace SeldaLor.Advertising
{
    internal class AdRewardsAsyncResult : IAsyncResult
    {
        internal AdRewardsAsyncResult(IList<AdReward2> adRewards, AsyncError2 error)
        {
            AdRewards = adRewards;
            Error = error;
        }

        internal IList<AdReward2> AdRewards { get; private set; }

        public AsyncError2 Error { get; private set; }

        public bool IsCompleted
        {
            get
            {
                return Error == null;
            }
        }
    }
}
