/*
 * Sends the player's chosen name, gender, hair, face and voice, then applies the reply's user,
 * equipment, slot, status and character records to local data. For a tutorial user the same
 * request goes to /tutorial/start instead of /character/imagechange. SendRequest adds reset_flag
 * when the reactive tutorial check passes, and adds skip when asked. After the base handling,
 * ApiSuccess raises the reactive tutorial flag for a tutorial user who is not yet marked reactive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

//************************************************
//ApiResult

[Serializable()]
public class ApiCharacterImageChangeReceiver
{
    public ApiCharacterImageChangeResult result;
}

[Serializable()]
public class ApiCharacterImageChangeResult
{
    public TUser t_user;
    public TUserCharacter t_user_character;
	public TUserEquip[] t_user_equip;
	public TUserEquipSlot[] t_user_equip_slot;
    public TUserStatus t_user_status;
}

//************************************************
//リクエストクラス

public class ApiCharacterImageChange : ApiBase<ApiCharacterImageChangeReceiver,ApiCharacterImageChange>
{
    protected override string GetApiPath()
    {
        // The path depends only on t_user.isTutorialUser at the moment it is read, not on any
        // argument.
        if(UserDataManagerBase.t_user.isTutorialUser) return "/tutorial/start";
        return "/character/imagechange";
    }

    public void SendRequest(string name, int gender, int hair, int face, int voice, Action aOnSuccess = null, Action aOnError = null, bool skip = false)
    {
        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add("name", name);
        args.Add("gender", gender);
        args.Add("hair", hair);
        args.Add("face", face);
        args.Add("voice", voice);
        //リアクティブチュートリアルの場合はフラグを立てる
        if (TutorialManager.CheckReactiveTutorialUser())
        {
            args.Add("reset_flag", 1);
        }
        if (skip)
        {
            // skip is sent as the string "true", while reset_flag is sent as the number 1.
            args.Add("skip", "true");
        }

        SetRequestURL(args, aOnSuccess, aOnError);
    }

    protected override void ApplyToUserData()
    {
        ApiCharacterImageChangeResult res = GetReceiver().result;
        UserDataManagerBase.UpdateTUser(res.t_user);
        UserDataManagerBase.UpdateTUserEquip(res.t_user_equip);
        UserDataManagerBase.UpdateTUserEquipSlot(res.t_user_equip_slot);
        UserDataManager.instance._TUserStatus = res.t_user_status;
        UserDataManagerBase.UpdateTUserCharacter(res.t_user_character);
    }

    /// <summary>
    /// 通信成功コールバック
    /// </summary>
    /// <param name="aResult">通信結果</param>
    protected override void ApiSuccess(string aResult)
    {
        base.ApiSuccess(aResult);
        // These checks run after base.ApiSuccess, so they see whatever state the base handling has
        // left.
        if (UserDataManagerBase.t_user.isTutorialUser && !TutorialManager.CheckReactiveTutorialUser())
        {
            //リアクティブチュートリアルのフラグ立て
            TutorialManager.RaiseTutorialReactiveFlag();
        }
    }
}
