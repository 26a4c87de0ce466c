/*
 * Declares AuthenticationNavigationCommand, an activatable INavigationCommand whose class-specific
 * interface carries only ToString. The command therefore differs from other navigation commands by
 * its type rather than by any data it holds.
 */
#pragma warning disable 0108 // new keyword hiding
namespace SeldaLor
{
    /// <summary>
    /// ExclusiveTo ties this interface to the one class, so only that class implements it, and this
    /// ToString is how the class's own override reaches Windows Runtime callers.
    /// </summary>
    [global::Windows.Foundation.Metadata.Guid(3843710382u, 30246, 21331, 97, 170, 81, 146, 172, 194, 78, 142)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.ExclusiveTo(typeof(global::SeldaLor.AuthenticationNavigationCommand))]
    internal interface IAuthenticationNavigationCommandClass 
    {
        string ToString();
    }
}
namespace SeldaLor
{
    [global::Windows.Foundation.Metadata.MarshalingBehavior(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.Threading(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    [global::Windows.Foundation.Metadata.Activatable(17301504u)]
    public sealed class AuthenticationNavigationCommand : global::SeldaLor.INavigationCommand, global::SeldaLor.IAuthenticationNavigationCommandClass,
        global::Windows.Foundation.IStringable
    {
        // Constructors
        internal readonly AuthenticationNavigationCommand2 Body = new AuthenticationNavigationCommand2();

        public AuthenticationNavigationCommand() { }

        public string CallbackId { get { return this.Body.CallbackId; } set { this.Body.CallbackId = value; } }

        public bool CanHandleBackRequest { get { return this.Body.CanHandleBackRequest; } set { this.Body.CanHandleBackRequest = value; } }

        public string Comment { get { return this.Body.Comment; } set { this.Body.Comment = value; } }

        public object ParentContainer { get { return this.Body.ParentContainer; } set { this.Body.ParentContainer = value; } }

        public bool H5 { get { return this.Body.H5; } set { this.Body.H5 = value; } }

        DisplayLocation global::SeldaLor.INavigationCommand.Type { get { return this.Body.Type; } set { this.Body.Type = value; } }
        // Methods
        public override string ToString() { return this.Body.ToString(); }
        // Explicit interface implementation
        string global::Windows.Foundation.IStringable.ToString() { return this.Body.ToString(); }
    }
}
#pragma warning restore 0108 // new keyword hiding
