/*
 * Receives presents by id and applies everything the server returns. The present list, user row,
 * items, materials, skills, equipment, equipment slots, titles and gacha tickets go through
 * UserDataManagerBase helpers. The received-present history is assigned directly, and the
 * achievement ids are stored and then reported.
 */
using System;

[Serializable]
public class ApiPresentReceiveReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiPresentReceiveResult		result;
}

[Serializable]
public class ApiPresentReceiveResult
{
	public TUserPresent[] t_user_present;
	public TUser t_user;
	public TUserItem[] t_user_item;
	public TUserMaterial[] t_user_material;
	public TUserSkill[] t_user_skill;
	public TUserEquip[] t_user_equip;
	public TUserEquipSlot[] t_user_equip_slot;
	public TUserTitle[] t_user_title;
	public TUserGachaTicket[] t_user_gacha_ticket;
	public TUserPresent[] t_user_present_received;
	public int[] achievement_result;
}

public class ApiPresentReceive : ApiBase<ApiPresentReceiveReceiver, ApiPresentReceive>
{
	public ApiPresentReceive () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/present/receive";
	}

	public void SendRequest(int[] id,
							Action aOnSuccess = null,
							Action aOnError  = null)
	{
		System.Text.StringBuilder reqData = new System.Text.StringBuilder();
		reqData.Append( "{\"present_list\":[" );

		// Ids are joined with commas only between them, so {5,9} gives {"present_list":[5,9]} and
		// an empty array gives {"present_list":[]}.
		for (int i = 0; i < id.Length; ++i)
		{
			reqData.Append("" + id[i].ToString() );
			if (i != id.Length - 1)
				reqData.Append(",");
		}

		reqData.Append( "]}" );

		DebFunc.Log(reqData.ToString());

		SetRequestURL(reqData.ToString(), aOnSuccess, aOnError);		
	}

	protected override void ApplyToUserData()
	{
		ApiPresentReceiveResult result = GetReceiver().result;

		// The nine merge helpers run first, each taking one table from the same result, and the
		// direct assignments follow.
		UserDataManagerBase.UpdateTUserPresent(result.t_user_present);
        UserDataManagerBase.UpdateTUser(result.t_user);
		UserDataManagerBase.UpdateTUserItem(result.t_user_item);
		UserDataManagerBase.UpdateTUserMaterial(result.t_user_material);
		UserDataManagerBase.UpdateTUserSkill(result.t_user_skill);
		UserDataManagerBase.UpdateTUserEquip(result.t_user_equip);
		UserDataManagerBase.UpdateTUserEquipSlot(result.t_user_equip_slot);
		UserDataManagerBase.UpdateTUserTitle(result.t_user_title);
		UserDataManagerBase.UpdateTUserGachaTicket(result.t_user_gacha_ticket);

		UserDataManager.instance._TUserPresentReceived = result.t_user_present_received;

		UserDataManager.instance._AchievementResult = result.achievement_result;
		// Report is given the stored array, so it sees exactly the ids just assigned from
		// achievement_result.
		SingletonMonoBehaviour<AchievementHelper>.instance.Report(UserDataManager.instance._AchievementResult);
	}
}
