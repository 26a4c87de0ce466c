/*
 * Public error codes for ad failures, with the same nine names and values as the internal
 * AdErrorKind, so a cast between the two keeps each name.
 */
namespace SeldaLor.Advertising
{
    [global::Windows.Foundation.Metadata.Version(17301504u)]
    public enum ErrorCode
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
