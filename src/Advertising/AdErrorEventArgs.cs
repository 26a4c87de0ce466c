/*
 * Declares AdErrorEventArgs, the argument type of AdControl.ErrorOccurred. It has no Activatable
 * attribute, so Windows Runtime callers cannot create one, and its visible surface is its
 * IStringable text.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor.Advertising
{
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    public sealed class AdErrorEventArgs : global::SeldaLor.Advertising.IAdErrorEventArgsClass,
        global::Windows.Foundation.IStringable
    {
        // Explicit interface implementation
        internal readonly AdErrorArgs Body;

        internal AdErrorEventArgs(AdErrorArgs body) { this.Body = body; }

        string global::Windows.Foundation.IStringable.ToString() { return this.ToString(); }

        public override string ToString() { return "ErrorCode: " + this.Body.ErrorCode + "\r\nMessage: " + this.Body.Exception.Message; }
    }
}
#pragma warning restore 0108 // new keyword hiding
