/*
 * Field-only record extending BaseModel; drop_list, stage_list and members are plain strings.
 */
using UnityEngine;

public class BaseTUserQuestBattleHistory : BaseModel
{
	public int id;
	public int map_id;
	public int symbol_no;
	public int battle_id;
	public int status;
	public string drop_list;
	public string stage_list;
	public string members;
	public string started_at;
}
