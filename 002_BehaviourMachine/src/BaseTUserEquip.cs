/*
 * Field-only record extending BaseModel, with no methods of its own.
 */
using UnityEngine;

public class BaseTUserEquip : BaseModel
{
	/// <summary>
	/// id is a long, the same width as user_equip_id in BaseTGachaResult and BaseTUserEquipSlot;
	/// repaired_at below is a string rather than a date type.
	/// </summary>
	public long id;
	public int user_id;
	public int position_id;
	public int equip_type;
	public int equip_id;
	public int exp;
	public int durability;
	public int powerup_count;
	public int powerup_hp;
	public int powerup_atk;
	public int powerup_def;
	public int powerup_spell_atk;
	public int powerup_spell_def;
	public int powerup_avoid;
	public int powerup_critical;
	public int powerup_durability;
	public string repaired_at;
}
