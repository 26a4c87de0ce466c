/*
 * Internal choice between Store and Web, valued 0 and 1.
 */
namespace SeldaLor.Advertising
{
    internal enum AdMethod
    {
        Store = 0,
        Web = 1,
    }
}
