/*
 * Field-only record extending BaseModel; here user_equip_id is an int, not a long.
 */
using UnityEngine;

public class BaseTUserEquipEvaluation : BaseModel
{
	public int user_id;
	public int equip_type;
	public int equip_id;
	public int user_equip_id;
	public int evaluation;
	public int atk;
	public int spell_atk;
	public int lv;
	public int cost;
	public int skill_eval;
}
