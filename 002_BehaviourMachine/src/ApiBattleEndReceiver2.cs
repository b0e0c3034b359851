/*
 * Response envelope like ApiBattleEndReceiver, but its result is ApiBattleEndResult2.
 */
using System;

[Serializable]
public class ApiBattleEndReceiver2
{
	public int timestamp;
	public int master_version;
	public int invite_version;
	public int user_id;
	public ApiBattleEndResult2 result;
}
