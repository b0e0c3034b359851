/*
 * Defines the second tutorial step, sent to /tutorial/index/2 with no parameters, and a reply that
 * holds only result. ApplyToUserData updates the user record, the equipment list and the equipment
 * slots, in that order, after the base class parses the response.
 */
using System;

using LitJson;


/// <summary>
/// チュートリアル工程2
/// </summary>
[Serializable]
public class ApiTutorialIndex2Receiver {
	public ApiTutorialIndex2Result result	;
};

#region JSON_SCHEMA

// root
//  |--t_user            [t] : ユーザー情報
//  |--t_user_equip      [t] : ユーザー別武器
//  |--t_user_equip_slot [t] : ユーザー武器装備情報

#endregion
[Serializable]
public class ApiTutorialIndex2Result {
	public TUser			t_user;
	public TUserEquip[]		t_user_equip;
	public TUserEquipSlot[]	t_user_equip_slot;
};

public class ApiTutorialIndex2 : ApiBase<ApiTutorialIndex2Receiver, ApiTutorialIndex2>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/tutorial/index/2";	}

	// リクエスト送信
	public void SendRequest(  Action aOnSuccess = null, Action aOnError = null ){
		SetRequestURL( aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		ApiTutorialIndex2Result result = GetReceiver().result;
		UserDataManagerBase.UpdateTUser				(result.t_user);
		UserDataManagerBase.UpdateTUserEquip		(result.t_user_equip);
		UserDataManagerBase.UpdateTUserEquipSlot	(result.t_user_equip_slot);
	}
};
