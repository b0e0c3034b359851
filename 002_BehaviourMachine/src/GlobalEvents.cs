/// <summary>
/// Names of the global blackboard events the enemy wait nodes send (WaitCheck, WaitSelector).
/// </summary>
public static class GlobalEvents
{
	public const string IN_WAIT = "IN_WAIT";
	public const string WAIT_MOVE = "WAIT_MOVE";
	public const string ON_FINISH = "ON_FINISH";
}
