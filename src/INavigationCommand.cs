/*
 * Declares the command an app hands to the SDK when it opens a page: where the page is shown, the
 * container that hosts it, whether the app handles the back request, and the comment and callback
 * id appended to the page's address.
 */
namespace SeldaLor
{
    public interface INavigationCommand
    {
        string CallbackId { get; set; }

        bool CanHandleBackRequest { get; set; }

        string Comment { get; set; }

        object ParentContainer { get; set; }

        bool H5 { get; set; }

        internal DisplayLocation Type { get; set; }
    }
}
