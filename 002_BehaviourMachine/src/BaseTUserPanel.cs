/*
 * Field-only record extending BaseModel, holding six int fields.
 */
using UnityEngine;

public class BaseTUserPanel : BaseModel
{
	public int user_id;
	public int panel_set_id;
	public int panel_id;
	public int progress;
	public int cleared;
	public int reward_boxed;
}
