/*
 * Field-only record extending BaseModel: user_id and history_id ints.
 */
using UnityEngine;

public class BaseTUserQuestBattleMember : BaseModel
{
	public int user_id;
	public int history_id;
}
