// The SDK's error enums that its shipped files use but do not define (PaymentError's level and location, and the codes the game branches on).
namespace QuaviNex
{
    /// <summary>Level of a PaymentError ("error_level"); a missing level reads as None.</summary>
    public enum ErrorLevelType : int
    {
        None = 0,
        Warning = 1,
        Error = 2,
    }

    /// <summary>Where a PaymentError arose ("error_location"); a missing location reads as Unknown.</summary>
    public enum ErrorLocationType : int
    {
        Unknown = 0,
        Client = 1,
        Server = 2,
    }

    /// <summary>GGL error codes that callers compare a failure code against.</summary>
    public enum ErrorCodeEnum : int
    {
        /// <summary>The user tied to this device is disabled (COMMON_INVALID_USER_STATUS), e.g. banned.</summary>
        ANOTHER_USER_HAS_BANNED_THIS_DEVICE = 14,
    }
}
