/*
 * Field-only record extending BaseModel, holding five int fields.
 */
using UnityEngine;

public class BaseTEventUserLogin : BaseModel
{
	public int user_id;
	public int event_id;
	public int times;
	public int continual_times;
	public int max_continual_times;
}
