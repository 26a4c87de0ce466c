/*
 * Declares Test, a class used only through its static Debug method, since it has no constructor
 * and no Activatable attribute; Static points its static members at ITestStatic.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor
{
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.Static(typeof(global::SeldaLor.ITestStatic), 17301504u)]
    public sealed class Test : global::SeldaLor.ITestClass,
        global::Windows.Foundation.IStringable
    {
        // Methods
        public static void Debug() { DiagnosticsReporter.Debug(); }
        // Explicit interface implementation
        string global::Windows.Foundation.IStringable.ToString() { return nameof(Test); }
    }
}
#pragma warning restore 0108 // new keyword hiding
