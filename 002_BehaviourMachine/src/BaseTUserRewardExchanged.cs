/*
 * Field-only record extending BaseModel, holding four int fields.
 */
using UnityEngine;

public class BaseTUserRewardExchanged : BaseModel
{
	public int user_id;
	public int event_id;
	public int reward_id;
	public int times;
}
