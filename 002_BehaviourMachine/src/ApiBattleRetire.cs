/*
 * Logs a raw battle-retire JSON reply, maps it with LitJson onto ApiBattleRetireReceiver, and
 * returns only its result, which holds the user record and the battle members.
 */
using UnityEngine;
using LitJson;

public class ApiBattleRetireReceiver
{
    public int master_version;
    public PhotonData photon;
    public int user_id;
    public ApiBattleRetireResult result;
}

public class ApiBattleRetireResult
{
    public TUser t_user;
    public TUserQuestBattleMember[] t_user_quest_battle_member;
}

public class ApiBattleRetire
{
    public static ApiBattleRetireResult GetResult(string aJson)
    {
        DebFunc.Log(aJson);
        return JsonMapper.ToObject<ApiBattleRetireReceiver>(aJson).result;
    }
}
