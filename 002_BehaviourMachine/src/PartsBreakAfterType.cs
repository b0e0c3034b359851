/// <summary>
/// What a broken part does afterwards: disappears or stays.
/// </summary>
public enum PartsBreakAfterType
{
	vanish = 0,
	remain = 1,
}
