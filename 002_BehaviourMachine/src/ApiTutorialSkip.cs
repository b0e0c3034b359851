/*
 * Defines the request to /tutorial/skip, which sends no parameters. Its reply carries the widest
 * set of user tables of the tutorial calls here: user, equipment, slots, skills, weapon skills,
 * materials, items, multi-battle points and quests. ApplyToUserData hands each of the nine result
 * fields to its own UserDataManagerBase helper, in declaration order.
 */
using System;

using LitJson;


/// <summary>
/// チュートリアルスキップ
/// </summary>
[Serializable]
public class ApiTutorialSkipReceiver {
	public int master_version	;	// マスターバージョン
	public PhotonData photon	;
	public int user_id			;	// ユーザID

	public ApiTutorialSkipResult result	;
};

#region JSON_SCHEMA

// root
//   |--t_user                    [t] : ユーザー情報
//   |--t_user_equip              [t] : ユーザー別武器
//   |--t_user_equip_slot         [t] : ユーザー武器装備情報
//   |--t_user_skill              [t] : ユーザー別スキル
//   |--t_user_weapon_skill       [t] : ユーザー別武器スキル
//   |--t_user_material           [t] : ユーザー別素材
//   |--t_user_item               [t] : ユーザー別アイテム
//   |--t_user_multibattle_points [t] : ユーザー別マルチバトルポイント
//   |--t_user_quest              [t] : ユーザー別クエスト

#endregion

[Serializable]
public class ApiTutorialSkipResult {
	public TUser 					t_user;
	public TUserEquip[]				t_user_equip;
	public TUserEquipSlot[]			t_user_equip_slot;
	public TUserSkill[]				t_user_skill;
	public TUserWeaponSkill[]		t_user_weapon_skill;
	public TUserMaterial[]			t_user_material;
	public TUserItem[]				t_user_item;
	/// <summary>
	/// This field is spelled t_user_multibattle_points, while ApiUserDataResult spells the same
	/// kind of data t_user_multi_battle_points.
	/// </summary>
	public TUserMultiBattlePoints[]	t_user_multibattle_points;
	public TUserQuest[]				t_user_quest;
};

public class ApiTutorialSkip : ApiBase<ApiTutorialSkipReceiver, ApiTutorialSkip>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/tutorial/skip";	}

	// リクエスト送信
	public void SendRequest( Action aOnSuccess = null, Action aOnError = null )
	{
		SetRequestURL( aOnSuccess, aOnError );
	}

	// 更新内容は、現在の内容で上書きする。
	protected override void ApplyToUserData() {
		// 結果を受け取りたい場合はGetReceiver().resultから取得できる
		ApiTutorialSkipResult result = GetReceiver().result;
		
		// The user record goes first, as in every other ApplyToUserData shown, before the tables
		// that belong to that user.
		UserDataManagerBase.UpdateTUser( result.t_user );
		UserDataManagerBase.UpdateTUserEquip( result.t_user_equip );
		UserDataManagerBase.UpdateTUserEquipSlot( result.t_user_equip_slot );
		UserDataManagerBase.UpdateTUserSkill( result.t_user_skill );
		UserDataManagerBase.UpdateTUserWeaponSkill( result.t_user_weapon_skill );
		UserDataManagerBase.UpdateTUserMaterial( result.t_user_material );
		UserDataManagerBase.UpdateTUserItem( result.t_user_item );
		UserDataManagerBase.UpdateTUserMultiBattlePoints( result.t_user_multibattle_points );
		UserDataManagerBase.UpdateTUserQuest( result.t_user_quest );
	}
};
