/*
 * Field-only record extending BaseModel, keyed through a long user_equip_id.
 */
using UnityEngine;

public class BaseTUserEquipSlot : BaseModel
{
	public long user_equip_id;
	public int no;
	public int active_flag;
	public int skill_id;
	public int lv;
}
