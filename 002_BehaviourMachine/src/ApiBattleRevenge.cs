/*
 * Sends a battle history id and a count to /battle/revenge and writes the returned user record
 * back to local data. SendRequest packs its two arguments into a dictionary for SetRequestURL.
 * ApplyToUserData applies only t_user from the result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

//************************************************
//ApiResult

[Serializable()]
public class ApiBattleRevengeResult
{
    public TUser t_user;
}
    
//************************************************
//ApiReceiver

[Serializable()]
public class ApiBattleRevengeReceiver
{
    public int timestamp;
    public int master_version;
    public int invite_version;
    public int user_id;
    public ApiBattleRevengeResult result;
}

//************************************************
//APIリクエストクラス

public class ApiBattleRevenge : ApiBase<ApiBattleRevengeReceiver,ApiBattleRevenge>
{
    protected override string GetApiPath()
    {
        return "/battle/revenge";
    }

    public void SendRequest(
        int user_quest_battle_history_id,
        int RevengeCount,
        Action aOnSuccess = null, Action aOnError = null)
    {
        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add("user_quest_battle_history_id", user_quest_battle_history_id);
		// The count is sent under the key "dia", not under its own name.
		args.Add("dia", RevengeCount);
        SetRequestURL(args, aOnSuccess, aOnError);
    }

    protected override void ApplyToUserData()
    {
        UserDataManagerBase.UpdateTUser(GetReceiver().result.t_user);
    }
}
