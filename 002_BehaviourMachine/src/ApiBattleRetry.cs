/*
 * Sends a request with no arguments to /battle/retire and, on reply, updates the stored user and
 * quest battle member records from the result.
 */
using UnityEngine;
using System;
using LitJson;

[Serializable()]
public class ApiBattleRetryResult
{
    public TUser t_user;
    public TUserQuestBattleMember[] t_user_quest_battle_member;
}

[Serializable()]
public class ApiBattleRetryReceiver
{
    public int master_version;
    public PhotonData photon;
    public int user_id;
    public ApiBattleRetryResult result;
}

public class ApiBattleRetry : ApiBase<ApiBattleRetryReceiver,ApiBattleRetry>
{
    protected override string GetApiPath()
    {
        return "/battle/retire";
    }

    public void SendRequest(
        Action aOnSuccess = null, Action aOnError = null)
    {
        SetRequestURL(aOnSuccess, aOnError);
    }

    protected override void ApplyToUserData()
    {
        // Only t_user and t_user_quest_battle_member are read; the receiver's master_version,
        // photon and user_id are not applied.
        ApiBattleRetryResult res = GetReceiver().result;
        UserDataManagerBase.UpdateTUser(res.t_user);
        UserDataManagerBase.UpdateTUserQuestBattleMember(res.t_user_quest_battle_member);
    }
}
