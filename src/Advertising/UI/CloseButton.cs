/*
 * Declares CloseButton, a default-constructible XAML UserControl with no members of its own beyond
 * IStringable text, so it can be placed in markup or created in code like any UserControl.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor.Advertising.UI
{
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.Activatable(17301504u)]
    public sealed class CloseButton : global::Windows.UI.Xaml.Controls.UserControl, global::SeldaLor.Advertising.UI.ICloseButtonClass,
        global::Windows.Foundation.IStringable
    {
        // Constructors
        public CloseButton() { this.Content = new global::Windows.UI.Xaml.Controls.TextBlock { Text = "\u2715" }; }
        // Explicit interface implementation
        string global::Windows.Foundation.IStringable.ToString() { return nameof(CloseButton); }
    }
}
#pragma warning restore 0108 // new keyword hiding
