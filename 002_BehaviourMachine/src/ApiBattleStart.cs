/*
 * Defines the shapes that a battle start reply is mapped onto. A receiver wraps a result holding
 * the battle ids, time limit, start time and active quest, plus nested stage, wave, enemy and drop
 * records. None of these types has methods.
 */
using UnityEngine;
using System;
using LitJson;

[Serializable()]
public class ApiBattleStartReceiver
{
    public int timestamp;
    public int master_version;
    public int invite_version;
    public int user_id;
    public ApiBattleStartResult result;
}

[Serializable()]
public class ApiBattleStartResult
{
	public int t_user_quest_battle_history_id;
	public int symbol_id;
	public int battle_id;
	public int time_limit;
	public int battle_start_at;
	/// <summary>
	/// Stages nest as stage_list, then waves per stage, then enemies per wave, and each stage
	/// carries its own drops in drop_list.
	/// </summary>
	public StageList[] stage_list;
    public QuestActive active;
    public bool replaced_flag;
}

[Serializable()]
public class StageList
{
	public int stage_id;
    public int stage_no;
	public Waves[] waves;
    public DropList2[] drop_list;
	public string background;
	public string bgm;
    public int alt_drop_box_info_id;
}

[Serializable()]
public class Waves
{
	public int sequence_no;
	public WavePointInfo wavePointInfo;
	public int next_pops;
	public Enemies2[] enemies;
}

[Serializable()]
public class WavePointInfo
{
	public Vector3 wavePoint;
	public float minX;
	public float maxX;
}

[Serializable()]
public class Enemies2
{
	public string position;
	public Vector3 vecPos;
	public int enemy_id;
	public int enemy_params_pattern;
    public bool is_deed;
	public int enemy_no;
    public bool is_poped;
}

[Serializable()]
public class DropList2
{
    public int report_key;
	public int drop_cnt;
	public int commodity_type;
	public int commodity_id;
	public int commodity_num;
    public int commodity_param;
}
