/// <summary>
/// Upgrade effect of a result drop box: none, normal to rare (NR) or rare to rare (RR).
/// </summary>
public enum KakuhenState
{
	none,
	NR,
	RR,
}
