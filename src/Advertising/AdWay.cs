/*
 * Internal ad media: None = 0, then Image, Video and Web.
 */
namespace SeldaLor.Advertising
{
    internal enum AdWay
    {
        None = 0,
        Image = 1,
        Video = 2,
        Web = 3,
    }
}
