/*
 * Sends the end-of-battle report and applies the user state that comes back. SendRequest writes
 * the request JSON by hand into a StringBuilder and passes it to the base SetRequestURL. The base
 * class then parses the response into ApiBattleEndReceiver and, on the main thread, calls
 * ApplyToUserData, which copies each section of the result into UserDataManager. The serializable
 * classes describe the response shape.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// LitJson's JsonMapper fills public fields by member name, so every field name, spelling included,
/// must match its response key.
/// </summary>
[Serializable]
public class ApiBattleEndReceiver
{
	public int timestamp;
	public int master_version;
	public int invite_version;
	public int user_id;
	public ApiBattleEndResult result;
}

[Serializable]
public class ApiBattleEndResult
{
	public TUser t_user;
	public TUserEquip[] t_user_equip;
	public TUserEquipSlot[] t_user_equip_slot;
	public TUserItem[] t_user_item;
	public TUserGachaTicket[] t_user_gacha_ticket;
	public TUserEquipRecord[] t_user_equip_record;
	public TUserQuestBattleMember[] t_user_quest_battle_member;
	public TUserWeaponSkill[] t_user_weapon_skill;
	public TUserFriend[] t_user_friend;
	public TUserMaterial[] t_user_material;
	public TUserStatus t_user_status;
	public TUserMultiBattlePoints[] t_user_multi_battle_points;
	public QuestActive active;
	public int[] achievement_result;
	public Relot relot;
	public SymbolIntervalOverride symbol_interval_over_ride;
	public BattleEndActivatedTicketEffect activated_ticket_effects;
	public Damacon damacon;
}

[Serializable]
public class BattleEndActivatedTicketEffect
{
	public GameLibTicketEffect gold;
	public GameLibTicketEffect exp;
	public GameLibTicketEffect battlep;
	public GameLibTicketEffect[] drop;
}

[Serializable]
public class GameLibTicketEffect
{
	public int type;
	public int effect;
	public int commodity_type;
	public int commodity_id;
}

[Serializable]
public class Relot
{
	public bool relot_exec_flag;
	public bool relot_changed_flag;
	public ChangedDropList[] changed_drop_list;
}

[Serializable]
public class ChangedDropList
{
	public int stage_no;
	public BattleResultDropList[] drop_list;
}

[Serializable]
public class BattleResultDropList
{
	public int report_key;
	public int drop_cnt;
	public int commodity_type;
	public int commodity_id;
	public int commodity_num;
	public int	commodity_param;
}

[Serializable]
public class Damacon
{
	public BestDamage single;
	public BestDamage room;
}

[Serializable]
public class BestDamage
{
	public long old_max;
	public long new_max;
}

public class ApiBattleEnd : ApiBase<ApiBattleEndReceiver, ApiBattleEnd>
{
	#region API用URL作成	
	/// <summary>
	/// string型をを返す
	/// </summary>
	protected override string GetApiPath()
	{
		//チュートリアルの場合は違うＡＰＩを使う
		if (UserDataManager.t_user.isTutorialUser) {
			return "/tutorial/battle/end";
		} else {
			
			
			return "/battle/end";
		}
	}

	public void SendRequest(
		bool retry,
		int user_quest_battle_history_id,
		int status,
		int combos,
		int hits,
		int gold,
		ulong total_damage,
		ulong room_damage,
		int max_damage,
		Dictionary<int, List<int>> drop_list,
		Dictionary<int, int> enemy_list,
		int[] playerIdList,
		bool forceClear,
		int ping,
		Dictionary<string, int> finish_move,
		System.Action aOnSuccess = null,
		System.Action aOnError = null
	)
	{
		StringBuilder json = new StringBuilder ();
		// Fields go out in a fixed order with numbers unquoted. For example, id 5 and status 1
		// give {"user_quest_battle_history_id":5,"status":1 at this point.
		json.Append ("{\"user_quest_battle_history_id\":");
		json.Append (user_quest_battle_history_id.ToString ());
		json.Append (",\"status\":");
		json.Append (status.ToString ());
		
		
		//ＲＴＴを送る
		json.Append (",\"rtt\":");
		json.Append(ping.ToString());
		
		json.Append (",\"combos\":");
		json.Append(combos.ToString());
		json.Append (",\"hits\":");
		json.Append(hits.ToString());
		json.Append (",\"gold\":");
		json.Append(gold.ToString());
		json.Append (",\"total_damage\":");
		json.Append(total_damage.ToString());
		json.Append (",\"room_damage\":");
		json.Append(room_damage.ToString());
		json.Append (",\"max_damage\":");
		json.Append(max_damage.ToString());
		json.Append (",\"stage_drop_list\":");
		json.Append(CollectionUtils.ToJson(drop_list).ToString());

		

		// force_clear is sent as the quoted string "true" or "false", not as a JSON boolean.
		json.Append (",\"force_clear\":");
		if (forceClear) {
			json.Append ("\"true\"");
		} else {
			json.Append ("\"false\"");
		}

		// サーバーに必殺技発動回数を送信する
		int finishMovesCount = 0;
		// The counter only decides whether a comma comes before an entry, and keys are written
		// unescaped. Entries a→2 and b→3 become "finish_moves":{"a":2,"b":3}, and an empty map
		// gives {}.
		json.Append (",\"finish_moves\":{");
		foreach(KeyValuePair<string, int> pair in finish_move) {
			if (finishMovesCount == 0) {
				json.Append("\"");
			} else {
				json.Append(",\"");
			}
			json.Append(pair.Key);
			json.Append("\":");
			json.Append(pair.Value.ToString());
			finishMovesCount++;
		}
		json.Append("}");

		// サーバーに倒した敵を送信する
		// 倒した敵は {ID, 倒した数} の形で保存する
		json.Append (",\"enemy_list\":{");
		// An empty enemy map is never sent as {}: one fixed entry with count 1 is written instead.
		// Both branches also open the players array.
		if (enemy_list.Count == 0) {
			// デフォルトで1匹倒したこと
			json.Append ("\"10000011\":1},\"players\":[");
		} else {
			// Each entry is followed by a comma and the final comma is then removed, so entries
			// 3→2 and 8→1 give "3":2,"8":1 in the dictionary's enumeration order.
			foreach (int enemyID in enemy_list.Keys) {
				json.Append ("\"");
				json.Append (enemyID.ToString ());
				json.Append ("\":");
				json.Append (enemy_list [enemyID].ToString ());
				json.Append (",");
			}
			json.Remove (json.Length - 1, 1);
			json.Append ("},\"players\":[");
		}

		for (int i = 0; i < playerIdList.Length; i++) {
			json.Append (playerIdList [i].ToString ());
			json.Append (",");
		}
		// The trim only applies when a comma was written. With no players the last character is [,
		// so the array closes as [], and ids 7 and 9 give [7,9].
		if (json[json.Length - 1] == ',') json.Remove (json.Length - 1, 1);
		json.Append ("]}");

		SetRequestURL(json.ToString(), aOnSuccess, aOnError, retry);
	}

	#endregion

	protected override void ApplyToUserData()
	{
		// Called from the base ParseSuccess after the worker-thread parse, so GetReceiver returns
		// the object already parsed.
		var result = GetReceiver ().result;
		
		UserDataManager.UpdateTUser (result.t_user);
		UserDataManager.UpdateTUserEquip (result.t_user_equip);
		UserDataManager.UpdateTUserEquipSlot (result.t_user_equip_slot);
		UserDataManager.UpdateTUserItem (result.t_user_item);
		UserDataManager.UpdateTUserGachaTicket (result.t_user_gacha_ticket);
		UserDataManager.UpdateTUserEquipRecord (result.t_user_equip_record);
		UserDataManager.UpdateTUserQuestBattleMember (result.t_user_quest_battle_member);
		UserDataManager.UpdateTUserWeaponSkill (result.t_user_weapon_skill);
		UserDataManager.UpdateTUserFriend (result.t_user_friend);
		UserDataManager.UpdateTUserMaterial (result.t_user_material);
		// This field and the ones assigned below go straight onto the instance rather than through
		// the Update helpers, replacing the earlier values.
		UserDataManager.instance._TUserStatus = result.t_user_status;
		UserDataManager.UpdateTUserMultiBattlePoints (result.t_user_multi_battle_points);
		UserDataManager.instance._QuestActive = result.active;
		UserDataManager.instance._AchievementResult = result.achievement_result;
		UserDataManager.instance._Relot = result.relot;
		UserDataManager.instance._SymbolIntervalOverride = result.symbol_interval_over_ride;
		UserDataManager.instance._BattleEndActivatedTicketEffect = result.activated_ticket_effects;
		UserDataManager.instance._Damacon = result.damacon;
	}

}
