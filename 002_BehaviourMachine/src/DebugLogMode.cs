/// <summary>
/// disabled is 0; by the member comments, higher values log more trace detail.
/// </summary>
public enum DebugLogMode {
 disabled = 0,
 no_stack_trace = 1, // logged without a stack trace
 with_method_name = 2, // logged with method name only
 with_full_stack_trace = 3, // logged with full stack trace
}
