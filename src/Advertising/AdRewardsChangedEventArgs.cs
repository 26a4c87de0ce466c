/*
 * Declares the argument type of AdvertisingManager.AdRewardsChanged. It has no Activatable
 * attribute, so apps cannot create one, and beyond its type it exposes only IStringable text.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor.Advertising
{
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    public sealed class AdRewardsChangedEventArgs : global::SeldaLor.Advertising.IAdRewardsChangedEventArgsClass,
        global::Windows.Foundation.IStringable
    {
        internal AdRewardsChangedEventArgs(AdRewardsChangedEventArgs2 body)
        {
            this.AdRewards = global::System.Linq.Enumerable.ToList(global::System.Linq.Enumerable.Select(body.AdRewards, reward => new AdReward(reward)));
        }

        /// <summary>The new rewards; each is claimed with GetAsync.</summary>
        public global::System.Collections.Generic.IReadOnlyList<AdReward> AdRewards { get; }

        // Explicit interface implementation
        string global::Windows.Foundation.IStringable.ToString() { return this.ToString(); }

        public override string ToString() { return "AdRewardsChangedEventArgs[" + string.Join(",", this.AdRewards) + "]"; }
    }
}
#pragma warning restore 0108 // new keyword hiding
