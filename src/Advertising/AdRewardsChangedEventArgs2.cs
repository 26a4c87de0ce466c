/*
 * Builds the rewards-changed event arguments from a reward sequence and rejects null, so AdRewards
 * is never null once set here.
 */
using SeldaLor.Service;
using System;
using System.Collections.Generic;
using Windows.Foundation;

namespace SeldaLor.Advertising
{
    internal sealed partial class AdRewardsChangedEventArgs2 : IAdRewardsChangedEventArgsClass
    {
        internal IEnumerable<AdReward2> AdRewards { get; private set; }

        internal AdRewardsChangedEventArgs2(IEnumerable<AdReward2> adRewards)
        {
            if (adRewards == null)
            {
                throw new ArgumentNullException("adRewards");
            }
            AdRewards = adRewards;
        }
    }
}
