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
        // Methods
        public override extern string ToString();
        // Explicit interface implementation
        extern string global::Windows.Foundation.IStringable.ToString();
    }
}
#pragma warning restore 0108 // new keyword hiding
