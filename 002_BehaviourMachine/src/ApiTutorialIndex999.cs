/*
 * Defines the last tutorial step, sent to /tutorial/index/999 without parameters, and a reply made
 * only of result. ApplyToUserData pushes the returned user, login record, equipment, equipment
 * slots and weapon skills into the shared user data. Each item goes through its own
 * UserDataManagerBase helper, in that order.
 */
using System;

using LitJson;


/// <summary>
/// チュートリアル最終工程
/// </summary>
[Serializable]
public class ApiTutorialIndex999Receiver {
	public ApiTutorialIndex999Result result	;
};

#region JSON_SCHEMA

// root
//  |--t_user              [t] : ユーザー情報
//  |--t_user_login        [t] : ユーザーログイン情報
//  |--t_user_equip        [t] : ユーザー別武器
//  |--t_user_equip_slot   [t] : ユーザー武器装備情報
//  |--t_user_weapon_skill [t] : ユーザー別武器スキル
#endregion

[Serializable]
public class ApiTutorialIndex999Result {
	public TUser			t_user;
	public TUserLogin		t_user_login;
	public TUserEquip[]		t_user_equip;
	public TUserEquipSlot[]	t_user_equip_slot;
	public TUserWeaponSkill[]	t_user_weapon_skill;
};

public class ApiTutorialIndex999 : ApiBase<ApiTutorialIndex999Receiver, ApiTutorialIndex999>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/tutorial/index/999";	}

	// リクエスト送信
	public void SendRequest( Action aOnSuccess = null, Action aOnError = null )
	{
		SetRequestURL( aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		ApiTutorialIndex999Result result = GetReceiver().result;

		UserDataManagerBase.UpdateTUser( result.t_user );
		// The login record arrives as a single object, unlike the arrays updated on the following
		// lines.
		UserDataManagerBase.UpdateTUserLogin( result.t_user_login );
		UserDataManagerBase.UpdateTUserEquip( result.t_user_equip );
		UserDataManagerBase.UpdateTUserEquipSlot( result.t_user_equip_slot );
		UserDataManagerBase.UpdateTUserWeaponSkill( result.t_user_weapon_skill );
	}
};
