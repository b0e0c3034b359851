/*
 * Field-only record extending BaseModel, holding three int fields.
 */
using UnityEngine;

public class BaseTUserAchievement : BaseModel
{
	public int user_id;
	public int achieve_id;
	public int received;
}
