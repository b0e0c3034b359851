/// <summary>
/// Chat channels All, Area, Private and Party from zero, with None last at four.
/// </summary>
public enum ChatMode {
 All = 0,
 Area = 1,
 Private = 2,
 Party = 3,
 None = 4,
}
