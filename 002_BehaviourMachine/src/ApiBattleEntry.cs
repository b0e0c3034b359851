/*
 * Sends a battle history id to /battle/entry and refreshes the stored quest battle member list
 * from the reply. SendRequest passes its single argument in a dictionary to SetRequestURL, and
 * ApplyToUserData reads only t_user_quest_battle_member from the result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

//************************************************
//ApiReceiver

[Serializable()]
public class ApiBattleEntryReceiver
{
    public int master_version;
    public int user_id;
    public ApiBattleEntryResult result;
}

//************************************************
//ApiResult

[Serializable()]
public class ApiBattleEntryResult
{
    public TUserQuestBattleMember[] t_user_quest_battle_member;
}

//************************************************
//APIリクエストクラス

public class ApiBattleEntry : ApiBase<ApiBattleEntryReceiver,ApiBattleEntry>
{
    protected override string GetApiPath()
    {
        return "/battle/entry";
    }

    public void SendRequest(
        int user_quest_battle_history_id,
        Action aOnSuccess = null, Action aOnError = null)
    {
        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add("user_quest_battle_history_id", user_quest_battle_history_id);
        SetRequestURL(args, aOnSuccess, aOnError);
    }

    protected override void ApplyToUserData()
    {
        UserDataManagerBase.UpdateTUserQuestBattleMember(GetReceiver().result.t_user_quest_battle_member);
    }
}
