// The keyword filter's result enum that Service.Filter hands to its callers but the SDK's shipped files do not define.
namespace QuaviNex.KeywordFilter
{
    /// <summary>Outcome of Service.Filter: the library's filter_status 0 (BLACK), 1 (GRAY) or 2 (OK); anything else is ERROR.</summary>
    public enum Result : int
    {
        BLACK = 0,
        GRAY = 1,
        OK = 2,
        ERROR = 999,
        /// <summary>A prohibited ("NG") word: the same outcome as BLACK.</summary>
        NG = BLACK,
    }
}
