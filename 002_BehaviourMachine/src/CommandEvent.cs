/// <summary>
/// Events a skill effect sends to its own state machine when a scripted step is done.
/// </summary>
public static class CommandEvent
{
	public const string Continue = "CONTINUE";
}
