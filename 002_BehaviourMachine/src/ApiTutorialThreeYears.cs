/*
 * Defines the request to /tutorial/threeyears, which passes only callbacks, and a reply carrying
 * Photon data plus user, equipment, slot and skill data. ApplyToUserData overwrites each of these
 * four in the shared user data through its UserDataManagerBase helper after parsing.
 */
using System;

using LitJson;


/// <summary>
/// チュートリアル：３年経過
/// </summary>
[Serializable]
public class ApiTutorialThreeYearsReceiver {
	public int master_version	;	// マスターバージョン
	public PhotonData photon	;
	public int user_id			;	// ユーザID

	public ApiTutorialThreeYearsResult result	;
};

#region JSON_SCHEMA

// root
//  |--t_user            [t] : ユーザー情報
//  |--t_user_equip      [t] : ユーザー別武器
//  |--t_user_equip_slot [t] : ユーザー武器装備情報
//  |--t_user_skill      [t] : ユーザー別スキル

[Serializable]
public class ApiTutorialThreeYearsResult {
	public TUser			t_user;
	public TUserEquip[]		t_user_equip;
	public TUserEquipSlot[]	t_user_equip_slot;
	public TUserSkill[]		t_user_skill;
};

#endregion

public class ApiTutorialThreeYears : ApiBase<ApiTutorialThreeYearsReceiver, ApiTutorialThreeYears>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/tutorial/threeyears";	}

	// リクエスト送信
	public void SendRequest( Action aOnSuccess = null, Action aOnError = null )
	{
		SetRequestURL( aOnSuccess, aOnError );
	}

	// 更新内容は、現在の内容で上書きする。
	protected override void ApplyToUserData() {
		// 結果を受け取りたい場合はGetReceiver().resultから取得できる
		ApiTutorialThreeYearsResult result = GetReceiver().result;

		// Order matches the result fields: user first, then equipment, equipment slots and skills.
		UserDataManagerBase.UpdateTUser( result.t_user );
		UserDataManagerBase.UpdateTUserEquip( result.t_user_equip );
		UserDataManagerBase.UpdateTUserEquipSlot( result.t_user_equip_slot );
		UserDataManagerBase.UpdateTUserSkill( result.t_user_skill );
	}
};
