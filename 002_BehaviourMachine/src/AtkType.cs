/// <summary>
/// Attack ranges: short_range is zero, the default value, and long_range is one.
/// </summary>
[System.Serializable]
public enum AtkType {
 short_range = 0,
 long_range = 1,
}
