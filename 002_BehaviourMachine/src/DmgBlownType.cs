/// <summary>
/// Three blow kinds numbered from zero: normal, high and row.
/// </summary>
public enum DmgBlownType {
 normal = 0,
 high = 1,
 row = 2,
}
