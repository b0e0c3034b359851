/*
 * Field-only record extending BaseModel; the fields from equip_type through skill_eval carry the
 * same names and int types as BaseTUserEquipEvaluation.
 */
using UnityEngine;

public class BaseTUserRankingStatus : BaseModel
{
	public int type;
	public int type_param;
	public int rank;
	public int user_id;
	public int score;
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
