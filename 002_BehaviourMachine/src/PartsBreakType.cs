/// <summary>
/// How a breakable part is judged broken: by accumulated damage or by the owner's HP falling below
/// a value.
/// </summary>
public enum PartsBreakType
{
	accumulation = 0,
	hp_below_constant = 1,
}
