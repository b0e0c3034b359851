/*
 * Field-only record extending BaseModel, holding three int fields.
 */
using UnityEngine;

public class BaseTUserEventStamina : BaseModel
{
	public int user_id;
	public int event_id;
	public int stamina;
}
