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
        internal readonly StoreNavigationCommand2 Body = new StoreNavigationCommand2();

        public StoreNavigationCommand() { }

        public string CallbackId { get { return this.Body.CallbackId; } set { this.Body.CallbackId = value; } }

        public bool CanHandleBackRequest { get { return this.Body.CanHandleBackRequest; } set { this.Body.CanHandleBackRequest = value; } }

        public string Comment { get { return this.Body.Comment; } set { this.Body.Comment = value; } }

        public object ParentContainer { get { return this.Body.ParentContainer; } set { this.Body.ParentContainer = value; } }

        public bool H5 { get { return this.Body.H5; } set { this.Body.H5 = value; } }

        /// <summary>The goods to buy: with a key the store opens its pay channels for that goods.</summary>
        public string DigitalGoodsKey { get { return this.Body.DigitalGoodsKey; } set { this.Body.DigitalGoodsKey = value; } }

        public int DigitalGoodsCount { get { return this.Body.DigitalGoodsCount; } set { this.Body.DigitalGoodsCount = value; } }

        DisplayLocation global::SeldaLor.INavigationCommand.Type { get { return this.Body.Type; } set { this.Body.Type = value; } }
        // Methods
        public override string ToString() { return this.Body.ToString(); }
        // Explicit interface implementation
        string global::Windows.Foundation.IStringable.ToString() { return this.Body.ToString(); }
    }
}
#pragma warning restore 0108 // new keyword hiding
