/// <summary>
/// Rich-text markup for log messages.
/// </summary>
public static class RichText
{
	public static string Red(string text)
	{
		return "<color=red>" + text + "</color>";
	}
}
