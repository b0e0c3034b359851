/// <summary>
/// Order callback results: success at zero, then registerAge, cation and limitExceeded.
/// </summary>
public enum GGLOrderCallBackType {
 success = 0,
 registerAge = 1,
 cation = 2,
 limitExceeded = 3,
}
