/// <summary>
/// Three log levels numbered from zero: log, warning and error.
/// </summary>
public enum DebFuncLogType {
 log = 0,
 warning = 1,
 error = 2,
}
