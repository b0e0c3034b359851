/*
 * Field-only record extending BaseModel with twenty-one int fields and no methods; it holds only
 * ints, with no strings or dates.
 */
using UnityEngine;

public class BaseTUserStatus : BaseModel
{
	public int user_id;
	public int overall;
	public int cost;
	public int hp;
	public int atk;
	public int def;
	public int spell_atk;
	public int spell_def;
	public int avoid;
	public int critical;
	public int stagger_atk;
	public int stagger_def;
	public int down_atk;
	public int down_def;
	public int quests_clear;
	public int battle_combos;
	public int weapon_skills;
	public int lucks;
	public int golds;
	public int friends;
	public int equip_evolves;
}
