using System;

/// <summary>
/// The user's place in the running event's ranking, as /eventquest/active returns it.
/// </summary>
[Serializable]
public class EventRanking
{
	public int rank;
}
