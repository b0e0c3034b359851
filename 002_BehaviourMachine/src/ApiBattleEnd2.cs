/*
 * Reports a finished battle to /battle/end and applies the server's reply to local user data.
 * SendRequest builds the JSON body by hand with a StringBuilder, logs it, and passes it with the
 * callbacks to SetRequestURL from ApiBase. ApplyToUserData reads the receiver's result, an
 * ApiBattleEndResult2, and hands each record set to its UserDataManagerBase update. It then stores
 * the returned active quest directly on UserDataManager.instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

//************************************************
//ApiResult

[Serializable()]
public class ApiBattleEndResult2
{
    /// <summary>
    /// Field names match the JSON keys of the reply's result, and ApplyToUserData consumes each of
    /// them.
    /// </summary>
    public TUser t_user;
    public TUserEquip[] t_user_equip;
    public TUserEquipSlot[] t_user_equip_slot;
    public TUserQuestBattleMember[] t_user_quest_battle_member;
	
	public TUserWeaponSkill[] t_user_weapon_skill;
    public TUserFriend[] t_user_friend;
    public QuestActive active;
}

//************************************************
//APIリクエストクラス

public class ApiBattleEnd2 : ApiBase<ApiBattleEndReceiver2,ApiBattleEnd2>
{
    protected override string GetApiPath()
    {
        return "/battle/end";
    }

    /// <summary>
    /// Count and Keys are read with no null checks, so both collections must be non-null, though
    /// either may be empty. Stages are keyed by their 1-based position in stage_drop_list, not by
    /// any id. For example, [[5,7],[]] and {3:"a"} make the body end with
    /// "stage_drop_list":{"1":[5,7],"2":[]},"enemy_list":{"3":"a"}}.
    /// </summary>
    public void SendRequest(int user_quest_battle_history_id,
                            int status,
                            int combos,
                            int gold,
                            int total_damage,
                            int max_damage,
                            List<int[]> stage_drop_list,
                            Dictionary<int, string> enemy_list,
                            Action aOnSuccess = null, Action aOnError = null)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{\"user_quest_battle_history_id\":");
        sb.Append(user_quest_battle_history_id.ToString());
        sb.Append(",\"status\":");
        sb.Append(status.ToString());
        sb.Append(",\"combos\":");
        sb.Append(combos.ToString());
        sb.Append(",\"gold\":");
        sb.Append(gold.ToString());
        sb.Append(",\"total_damage\":");
        sb.Append(total_damage.ToString());
        sb.Append(",\"max_damage\":");
        sb.Append(max_damage.ToString());
        sb.Append(",\"stage_drop_list\":{");
        for (int k = 0; k < stage_drop_list.Count; ++k)
        {
            sb.Append("\"");
            sb.Append((k + 1).ToString());
            sb.Append("\":[");
            foreach (int sdi in stage_drop_list[k])
            {
                sb.Append(sdi.ToString());
                sb.Append(",");
            }
            // Drops the trailing comma after the last drop value; an empty inner array has
            // no comma to drop.
            if (sb[sb.Length - 1] == ',') sb.Remove(sb.Length - 1, 1);
            sb.Append("],");
        }
        // Drops the comma after the last stage entry; with no stages there is no comma to
        // drop.
        if (sb[sb.Length - 1] == ',') sb.Remove(sb.Length - 1, 1);
        sb.Append("},\"enemy_list\":{");
        foreach (int enemy_id in enemy_list.Keys)
        {
            sb.Append("\"");
            sb.Append(enemy_id.ToString());
            sb.Append("\":\"");
            // Enemy ids become JSON string keys, and each value is written inside quotes as a
            // string.
            sb.Append(enemy_list[enemy_id]);
            sb.Append("\",");
        }
        // Same trailing-comma removal as for the stages; an empty enemy_list has no comma to
        // drop.
        if (sb[sb.Length - 1] == ',') sb.Remove(sb.Length - 1, 1);
        sb.Append("}}");
        DebFunc.Log(sb.ToString());
        // The body goes out here as a prebuilt string, not in the dictionary argument form that
        // the other requests use.
        SetRequestURL(sb.ToString(), aOnSuccess, aOnError);
    }

    protected override void ApplyToUserData()
    {
        ApiBattleEndResult2 res = GetReceiver().result;
        UserDataManagerBase.UpdateTUser(res.t_user);
        UserDataManagerBase.UpdateTUserEquip(res.t_user_equip);
        UserDataManagerBase.UpdateTUserEquipSlot(res.t_user_equip_slot);
        UserDataManagerBase.UpdateTUserQuestBattleMember(res.t_user_quest_battle_member);
		
		UserDataManagerBase.UpdateTUserWeaponSkill(res.t_user_weapon_skill);
        UserDataManagerBase.UpdateTUserFriend(res.t_user_friend);
		
        // Unlike the other fields, active is assigned to UserDataManager.instance._QuestActive
        // instead of going through an UpdateX helper.
        UserDataManager.instance._QuestActive = res.active;
    }
}
