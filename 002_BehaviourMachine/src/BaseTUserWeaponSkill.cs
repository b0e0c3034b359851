/*
 * Field-only record extending BaseModel, holding five int fields.
 */
using UnityEngine;

public class BaseTUserWeaponSkill : BaseModel
{
	public int user_id;
	public int type;
	public int point;
	public int max_lv;
	public int received_lv;
}
