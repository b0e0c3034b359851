/*
 * Field-only record extending BaseModel, holding four int fields.
 */
using UnityEngine;

public class BaseTUserPanelSet : BaseModel
{
	public int user_id;
	public int panel_set_id;
	public int completed;
	public int reward_boxed;
}
