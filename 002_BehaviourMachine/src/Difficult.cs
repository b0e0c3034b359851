/// <summary>
/// Two difficulty levels; with no access modifier the enum is internal to its assembly.
/// </summary>
enum Difficult {
 normal = 0,
 hard = 1,
}
