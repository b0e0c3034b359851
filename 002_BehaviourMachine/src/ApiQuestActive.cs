/*
 * Defines the reply shapes for the active-quest call and the request that fetches it. QuestActive
 * sits in the result and holds a list of map histories. Each map history lists its symbols, and
 * each symbol carries its own battle history list. SendRequest calls /quest/active with no
 * parameters. ApplyToUserData stores the active quest and the symbol interval override on
 * UserDataManager, and passes the equip records to UserDataManagerBase.
 */
using UnityEngine;
using System;

//
// 通行：6.1.1 クエストアクティブ情報取得[対クライアント]


[Serializable]
public class ApiQuestActiveResult
{
	public QuestActive active;
	public TUserEquipRecord[] t_user_equip_record;
	/// <summary>
	/// The field name is the JSON key, so it keeps the reply's spelling with the split "over_ride".
	/// </summary>
	public SymbolIntervalOverride symbol_interval_over_ride;
}

[Serializable]
public class QuestActive
{
	public int area_id;
	public int area_type;
	public int area_type_param;
	public int quest_id;
	public int clear_map_id;
	public int time_limit;
	public int item_id;
	public int continues;
	public int map_id;
	public int start_at;
	public bool end_flag;
	public MapHistoryList[] map_history_list;
	public bool quest_clear;
	public int life;
	public int event_id;
}

[Serializable]
public class MapHistoryList
{
	public Symbols[] symbols;
	public bool cleared;
	public int map_id;
}

[Serializable]
public class Symbols
{
	public int symbol_id;
	public int clears;
	public bool clear_flag;
	public BattleHistoryList[] battle_history_list;
}

[Serializable]
public class BattleHistoryList
{
	public int symbol_id;
	public int battle_id;
	public int start_at;
	public int time_limit;
	public bool end_flag;
	public bool clear_flag;
	public int history_id;
}

public class ApiQuestActive : ApiBase<ApiQuestActiveReceiver, ApiQuestActive>
{
	protected override string GetApiPath()
	{
		return "/quest/active";
	}

	public void SendRequest(Action Success = null, Action Error = null)
	{
		SetRequestURL(Success, Error, true);
	}

	protected override void ApplyToUserData()
	{
		ApiQuestActiveResult aResult = GetReceiver().result;
		// Replaces the whole stored QuestActive reference rather than merging it field by field.
		UserDataManager.instance._QuestActive = aResult.active;
		UserDataManagerBase.UpdateTUserEquipRecord(aResult.t_user_equip_record);
		UserDataManager.instance._SymbolIntervalOverride = aResult.symbol_interval_over_ride;
	}
}
