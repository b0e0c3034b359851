/*
 * Saves an equipment loadout for six slot positions and applies the returned user, equipment, slot
 * and status records. SendRequest stores the tutorialFlag argument, then builds the equip_list
 * JSON by hand and sends it. GetApiPath reads that stored flag and sends tutorial users to
 * /tutorial/equip/change unless it is set. ApplyToUserData also advances a tutorial user's step by
 * one when it is at afterQuest2.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

//************************************************
//ApiResult

[Serializable()]
public class ApiEquipChangeReceiver
{
    public int master_version;
    public PhotonData photon;
    public int user_id;
    public ApiEquipChangeResult result;
}

[Serializable()]
public class ApiEquipChangeResult
{
    public TUser t_user;
    public TUserEquip[] t_user_equip;
    public TUserEquipSlot[] t_user_equip_slot;
    public TUserStatus t_user_status;
    public Dictionary<string, bool> image_file_exists;
}

public class ApiEquipChange : ApiBase<ApiEquipChangeReceiver, ApiEquipChange>
{
    protected override string GetApiPath()
    {
        if(UserDataManagerBase.t_user.isTutorialUser && !tutorialFlag) return "/tutorial/equip/change";
        return "/equip/change";
    }

    /// <summary>
    /// Kept on the instance between calls; each SendRequest overwrites it before calling
    /// SetRequestURL.
    /// </summary>
    private bool tutorialFlag;

	public delegate void IconNoneExistDelegate();
	public IconNoneExistDelegate iconNoneExistDelegate;

    public void SendRequest(    long position_id1,
                                long position_id2,
                                long position_id3,
                                long position_id4,
                                long position_id13,
                                long position_id14,
                                Action aOnSuccess = null, Action aOnError = null, bool tutorialFlag = false)
    {
        this.tutorialFlag = tutorialFlag;
        DebFunc.Log();
        StringBuilder builder = new StringBuilder();
        // Positions 1, 2, 3, 4, 13 and 14 become string keys holding the ids as numbers. For
        // example, ids 10,20,30,40,50,60 give
        // {"equip_list":{"1":10,"2":20,"3":30,"4":40,"13":50,"14":60}}.
        builder.Append("{\"equip_list\":{\"1\":"+ position_id1.ToString() +",\"2\":"+ position_id2.ToString() +",\"3\":"+ position_id3.ToString() +",\"4\":"+ position_id4.ToString() +",\"13\":"+ position_id13.ToString() +",\"14\":"+ position_id14.ToString() +"}}");
        SetRequestURL(builder.ToString(), aOnSuccess, aOnError);
    }

    protected override void ApplyToUserData()
    {
        ApiEquipChangeResult res = GetReceiver().result;
        
        // The step is bumped on the stored t_user before UpdateTUser receives res.t_user.
        if (UserDataManagerBase.t_user.isTutorialUser && UserDataManagerBase.t_user.tutorial == (int)TutorialStep.afterQuest2)
        {
            UserDataManagerBase.t_user.tutorial++;
        }

        UserDataManagerBase.UpdateTUser(res.t_user);
        UserDataManagerBase.UpdateTUserEquip(res.t_user_equip);
        UserDataManagerBase.UpdateTUserEquipSlot(res.t_user_equip_slot);
        UserDataManager.instance._TUserStatus = res.t_user_status;
    }
}
