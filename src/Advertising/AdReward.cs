/*
 * Declares AdReward and its exclusive interface. The class is not activatable, so callers obtain
 * an instance elsewhere and query it with GetAsync, which completes with an IAsyncResult.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor.Advertising
{
    [global::Windows.Foundation.Metadata.Guid(1899263388u, 19657, 23570, 92, 185, 138, 227, 17, 211, 118, 235)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::SeldaLor.Advertising.AdReward))]
    internal interface IAdRewardClass 
    {
        /// <summary>
        /// The operation is awaitable from C#, and its result is this component's
        /// SeldaLor.IAsyncResult rather than the .NET System.IAsyncResult.
        /// </summary>
        global::Windows.Foundation.IAsyncOperation<global::SeldaLor.IAsyncResult> GetAsync();
    }
}
namespace SeldaLor.Advertising
{
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    public sealed class AdReward : global::SeldaLor.Advertising.IAdRewardClass,
        global::Windows.Foundation.IStringable
    {
        // Methods
        internal readonly AdReward2 Body;

        internal AdReward(AdReward2 body) { this.Body = body; }

        public global::Windows.Foundation.IAsyncOperation<global::SeldaLor.IAsyncResult> GetAsync() { return this.Body.GetAsync(); }
        // Explicit interface implementation
        string global::Windows.Foundation.IStringable.ToString() { return this.ToString(); }

        public override string ToString() { return "AdReward[Count=" + this.Body.Count + ",Content=" + this.Body.Content + ",Comment=" + this.Body.Comment + "]"; }
    }
}
#pragma warning restore 0108 // new keyword hiding
