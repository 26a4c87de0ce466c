/*
 * Declares StoreNavigationCommand, a sealed, default-constructible INavigationCommand whose only
 * own members are ToString. It is one of the command kinds that can be handed to the
 * OpenIntegralWall overload taking INavigationCommand.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor
{
    /// <summary>
    /// Activatable with no factory type means callers create it only through the parameterless
    /// constructor.
    /// </summary>
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.Activatable(17301504u)]
    public sealed class StoreNavigationCommand : global::SeldaLor.INavigationCommand, global::SeldaLor.IStoreNavigationCommandClass,
        global::Windows.Foundation.IStringable
    {
        // Constructors
        public extern StoreNavigationCommand();
        // Methods
        public override extern string ToString();
        // Explicit interface implementation
        extern string global::Windows.Foundation.IStringable.ToString();
    }
}
#pragma warning restore 0108 // new keyword hiding
