/*
 * Declares AsyncError, a sealed Windows Runtime class whose only surface is its text form, given
 * through both a public ToString override and IStringable. It has no Activatable attribute, so
 * Windows Runtime callers cannot construct it.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor
{
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    public sealed class AsyncError : global::SeldaLor.IAsyncErrorClass,
        global::Windows.Foundation.IStringable
    {
        internal readonly AsyncError2 Body;

        internal AsyncError(AsyncError2 body) { this.Body = body; }

        // Methods
        public override string ToString() { return this.Body.ToString(); }
        // Explicit interface implementation
        string global::Windows.Foundation.IStringable.ToString() { return this.Body.ToString(); }
    }
}
#pragma warning restore 0108 // new keyword hiding
