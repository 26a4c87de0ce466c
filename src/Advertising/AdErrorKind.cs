/*
 * Internal error kinds, matching the public ErrorCode name for name and value for value, from
 * Unknown = 0 to AdFlagStop = 8.
 */
namespace SeldaLor.Advertising
{
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    internal enum AdErrorKind
    {
        Unknown = 0,
        NoAdAvailable = 1,
        NetworkError = 2,
        InvalidPrameters = 3,
        ServerError = 4,
        InvalidServerResponse = 5,
        Other = 6,
        RefreshNotAllowed = 7,
        AdFlagStop = 8,
    }
}
