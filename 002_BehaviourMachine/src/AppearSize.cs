/// <summary>
/// Two appearance sizes: normal is zero, the default value, and large is one.
/// </summary>
public enum AppearSize {
 normal = 0,
 large = 1,
}
