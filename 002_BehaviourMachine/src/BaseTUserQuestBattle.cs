/*
 * Field-only record extending BaseModel; all eleven fields are int counters and ids, with no
 * methods.
 */
using UnityEngine;

public class BaseTUserQuestBattle : BaseModel
{
	public int user_id;
	public int quest_id;
	public int area_id;
	public int symbol_no;
	public int battle_id;
	public int clears;
	public int continues;
	public int rescue_calls;
	public int max_hits;
	public int total_damage;
	public int max_damage;
}
