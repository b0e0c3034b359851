/*
 * Defines the full user data fetch from /user/data and a variant for the start screen. Besides the
 * usual header, the reply carries a timestamp, an invite version and a store-review version string
 * for each platform. Its result holds every user table the client refreshes here.
 * ApiUserData.ApplyToUserData publishes the review strings to GameCoreRoot, then reloads all
 * tables. ApiUserDataStart inherits the request but copies only tutorial progress.
 */
using System;
using System.Text;
using System.Collections.Generic;

using LitJson;


/// <summary>
/// ユーザーデータ取得
/// </summary>
[Serializable]
public class ApiUserDataReceiver {
	public int timestamp			;	// UNIX_TIMESTAMP
	public int master_version		;	// マスターバージョン
	public int invite_version		;	// フレンド招待用マスターバージョン
	
	/// <summary>
	/// These two strings sit at the top level of the reply, beside user_id, not inside result.
	/// </summary>
	public string ios				;	// ios審査中バージョン
	public string android			;	// android審査中バージョン
	
	public int user_id				;	// ユーザID

	public ApiUserDataResult result	;
};

#region JSON_SCHEMA

// root
//   |--t_user            [t]  : ユーザー情報
//   |--t_user_skill      [us] : ユーザー別スキル
//   |--t_user_equip      [ue] : ユーザー別武器
//   |--t_user_equip_slot [ues]: ユーザー武器装備情報
//   |--t_user_title      [ut] : ユーザー称号

[Serializable]
public class ApiUserDataResult {
	public TUser 				t_user;
	public TUserCharacter 		t_user_character;
	public TUserSkill[]	 		t_user_skill;
	public TUserEquip[] 		t_user_equip;
	public TUserEquipSlot[] 	t_user_equip_slot;
	public TUserFriend[] 		t_user_friend;
	public TUserGacha[] 		t_user_gacha;
	public TUserGachaLogic[] 	t_user_gacha_logic;
	public TUserGachaTicket[] 	t_user_gacha_ticket;
	public TUserItem[] 			t_user_item;
	public TUserLogin 			t_user_login;
	public TUserMaterial[] 		t_user_material;
	public TUserPresent[] 		t_user_present;
	public TUserQuest[] 		t_user_quest;
	public TUserQuestBattle 	t_user_quest_battle;
	public TUserQuestBattleMember[] t_user_quest_battle_member;
	public TUserTitle[] 		t_user_title;
	public TUserTownScenario[] 	t_user_town_scenario;
	public TUserWeaponSkill[] 	t_user_weapon_skill;
	public TUserStatus 			t_user_status;
	public TUserEventPoints 	t_user_event_points;
	public TUserEventStamina 	t_user_event_stamina;
	public TUserMultiBattlePoints[] t_user_multi_battle_points;
	public TUserRewardExchanged[]	t_user_reward_exchanged;
};

#endregion

public class ApiUserData : ApiBase<ApiUserDataReceiver, ApiUserData>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/user/data";	}

	// リクエスト送信
	public void SendRequest( Action aOnSuccess = null, Action aOnError = null )
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// This overload sends one option flag set to true and no table list.
		param.Add("option", true);
		SetRequestURL( param, aOnSuccess, aOnError );
	}

	// リクエスト送信2
	public void SendRequest( string[] user_data, Action aOnSuccess = null, Action aOnError = null )
	{
		// Builds the JSON body by hand. For {"t_user","t_user_item"} it yields
		// {"table_list":["t_user","t_user_item"]}, and an empty array gives {"table_list":[]}.
		// Names go in unescaped, so they must not contain quotes or backslashes. A null array
		// throws at Length.
		StringBuilder sb = new StringBuilder();
		sb.Append("{\"table_list\":[");
		for(int i = 0; i < user_data.Length; i++){
			sb.Append("\"" + user_data[i] + "\"");
			if(i != user_data.Length-1){
				sb.Append(",");
			}
		}
		sb.Append("]}");
		
		// Uses the SetRequestURL overload that takes a ready-made string body instead of a
		// dictionary.
		SetRequestURL( sb.ToString(), aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData() {
		// 結果を受け取りたい場合はGetReceiver().resultから取得できる
		ApiUserDataResult result = GetReceiver().result;

		// These are read before any table update, so GameCoreRoot holds the new values even if a
		// later helper throws.
		GameCoreRoot.android_ver_in_review		= GetReceiver().android;
		GameCoreRoot.ios_ver_in_review			= GetReceiver().ios;


		// 更新 
		UserDataManagerBase.UpdateTUser					( result.t_user );
		UserDataManagerBase.UpdateTUserCharacter		( result.t_user_character );
		UserDataManagerBase.UpdateTUserSkill			( result.t_user_skill );
		UserDataManagerBase.UpdateTUserEquip			( result.t_user_equip );
		UserDataManagerBase.UpdateTUserEquipSlot		( result.t_user_equip_slot );
		UserDataManagerBase.UpdateTUserFriend			( result.t_user_friend );
		UserDataManagerBase.UpdateTUserGacha			( result.t_user_gacha );
		UserDataManagerBase.UpdateTUserGachaLogic		( result.t_user_gacha_logic );
		UserDataManagerBase.UpdateTUserGachaTicket		( result.t_user_gacha_ticket );
		UserDataManagerBase.UpdateTUserItem				( result.t_user_item );
		UserDataManagerBase.UpdateTUserLogin			( result.t_user_login );
		UserDataManagerBase.UpdateTUserMaterial			( result.t_user_material );
		UserDataManagerBase.UpdateTUserPresent			( result.t_user_present );
		UserDataManagerBase.UpdateTUserQuest			( result.t_user_quest );
		UserDataManagerBase.UpdateTUserQuestBattle		( result.t_user_quest_battle );
		UserDataManagerBase.UpdateTUserQuestBattleMember( result.t_user_quest_battle_member );
		UserDataManagerBase.UpdateTUserTitle			( result.t_user_title );
		UserDataManagerBase.UpdateTUserTownScenario		( result.t_user_town_scenario );
		UserDataManagerBase.UpdateTUserWeaponSkill		( result.t_user_weapon_skill );
		// Status is assigned directly, as in ApiTutorialIndex1, so it is replaced even by null.
		UserDataManager.instance					   ._TUserStatus = result.t_user_status;
		UserDataManagerBase.UpdateTUserEventPoints		( result.t_user_event_points );
		UserDataManagerBase.UpdateTUserEventStamina		( result.t_user_event_stamina );		// event_eventstamina
		UserDataManagerBase.UpdateTUserMultiBattlePoints( result.t_user_multi_battle_points );
		UserDataManagerBase.UpdateTUserRewardExchanged	( result.t_user_reward_exchanged );	// reward_exchanged
	}
};

/// <summary>
/// 「スタート」押下時に呼び、チュートリアル進行状況だけを反映する
/// </summary>
public class ApiUserDataStart : ApiUserData
{
	protected override void ApplyToUserData() {
		//「スタート」を押す前はユーザー情報がとれていないので、チュートリアル状態だけ反映する
		if(GetReceiver() != null && GetReceiver().result != null && GetReceiver().result.t_user != null){
			// Writes into the existing UserDataManagerBase.t_user object, which must already
			// exist. Every other table and both review strings in the reply are ignored.
			UserDataManagerBase.t_user.tutorial = GetReceiver().result.t_user.tutorial;
		}
	}
};
