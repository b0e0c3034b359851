/*
 * Turns a raw battle index JSON reply into its result object; unlike the ApiBase requests, this
 * class sends nothing itself.
 */
using UnityEngine;
using System;
using LitJson;

//************************************************
//ApiReceiver

[Serializable()]
public class ApiBattleIndexReceiver
{
    public int master_version;
    public PhotonData photon;
    public int user_id;
    public ApiBattleIndexResult result;
}

//************************************************
//ApiResult

[Serializable()]
public class ApiBattleIndexResult
{
    public TUserQuestBattleMember[] t_user_quest_battle_member;
}

//************************************************
//APIリクエストクラス

public class ApiBattleIndex
{
    /// <summary>
    /// Logs the raw JSON, maps it with LitJson onto ApiBattleIndexReceiver, and returns only
    /// result, dropping master_version, photon and user_id.
    /// </summary>
    public static ApiBattleIndexResult GetResult(string aJson)
    {
        DebFunc.Log(aJson);
        return JsonMapper.ToObject<ApiBattleIndexReceiver>(aJson).result;
    }
}
