/// <summary>
/// Draws of a consecutive gacha.
/// </summary>
public enum ConsecutiveType
{
	Full = 10,
}
