/// <summary>
/// Events the battle stage sends to the player and skill state machines; the ids are those of
/// FsmEventId (hold-out and win both run the dash).
/// </summary>
public enum StateEventID
{
	CHAR_A_DEFAULT = FsmEventId.TO_WAKE,
	CHAR_A_WAIT = FsmEventId.TO_IDLE,
	CHAR_A_HOLD_OUT = FsmEventId.TO_WIN,
	CHAR_A_DIED_NOW = FsmEventId.TO_DIE,
	CHAR_S_DEFAULT = FsmEventId.FINISHED,
	CHAR_S_WIN = FsmEventId.TO_WIN,
}
