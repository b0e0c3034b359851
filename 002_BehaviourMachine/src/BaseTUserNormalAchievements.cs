/*
 * Field-only record extending BaseModel, holding six int fields.
 */
using UnityEngine;

public class BaseTUserNormalAchievements : BaseModel
{
	public int user_id;
	public int term_id;
	public int monday_of_week;
	public int week;
	public int no;
	public int reward_id;
}
