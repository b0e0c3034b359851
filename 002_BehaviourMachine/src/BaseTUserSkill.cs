/*
 * Field-only record extending BaseModel, holding four int fields.
 */
using UnityEngine;

public class BaseTUserSkill : BaseModel
{
	public int user_id;
	public int skill_id;
	public int lv;
	public int num;
}
