/*
 * Reports the end of an event quest and applies the large result set to UserDataManager, from the
 * user and inventory tables through to achievements, the tutorial popup id, speed-clear data and
 * active ticket effects. SendRequest sends the area and quest ids in a dictionary. ApplyToUserData
 * stores the whole result and then reports the achievement results.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiEventQuestEndReceiver
{
	public int master_version;
	public int user_id;
	public ApiEventQuestEndResult result;
}

[Serializable]
public class ApiEventQuestEndResult
{
	public TUser			t_user;
	public TUserQuest[]		t_user_quest;
	public TUserEquip[]		t_user_equip;
	public TUserEquipSlot[]	t_user_equip_slot;
	public TUserEventPoints t_user_event_points;
	public TUserPresent[]	t_user_present;
	public TUserMaterial[]	t_user_material;
	public TUserItem[]		t_user_item;
	public TUserSkill[]		t_user_skill;
	public TUserStatus		t_user_status;
	public TUserEquipRecord[] t_user_equip_record;
	public int[]			achievement_result;
	public int				popup; // 実績情報での会話イベント表示フラグ
	public MQuestSpeedClear[]	speed_clear; // チュートリアルクエスト情報
	public EventQuestEndActivatedTicketEffect activated_ticket_effects;
}

/// <summary>
/// Groups the ticket effects reported for the finished quest, one GameLibTicketEffect per kind:
/// gold, exp, eventp and drop.
/// </summary>
[Serializable]
public class EventQuestEndActivatedTicketEffect
{
		public GameLibTicketEffect gold;
		public GameLibTicketEffect exp;
		public GameLibTicketEffect eventp;
		public GameLibTicketEffect drop;
}

public class ApiEventQuestEnd : ApiBase<ApiEventQuestEndReceiver, ApiEventQuestEnd>
{
	public ApiEventQuestEnd()
	{
	}

	protected override string GetApiPath()
	{
		return "/eventquest/end";
	}
	
	public void SendRequest( int area_id , int quest_id , Action aOnSuccess = null , Action aOnError = null )
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Both ids are sent as strings here, while ApiEventQuestStart sends the same keys as ints.
		data.Add("area_id" , area_id.ToString());
		data.Add("quest_id" , quest_id.ToString());
		
		SetRequestURL( data, aOnSuccess, aOnError , true);
	}
	
	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		ApiEventQuestEndResult result = GetReceiver().result;
		UserDataManager.UpdateTUser( result.t_user );
		UserDataManager.UpdateTUserQuest( result.t_user_quest );
		UserDataManager.UpdateTUserEquip( result.t_user_equip );
		UserDataManager.UpdateTUserEquipSlot( result.t_user_equip_slot );
		UserDataManager.UpdateTUserEventPoints( result.t_user_event_points );
		UserDataManager.UpdateTUserMaterial( result.t_user_material );
		UserDataManager.UpdateTUserItem( result.t_user_item );
		UserDataManager.UpdateTUserSkill( result.t_user_skill );
		UserDataManager.UpdateTUserPresent( result.t_user_present );
		UserDataManager.instance._TUserStatus = result.t_user_status;
		UserDataManager.instance._AchievementResult = result.achievement_result;
		UserDataManager.UpdateTUserEquipRecord( result.t_user_equip_record );
		UserDataManager.instance._TutorialPopupId = result.popup;
		UserDataManager.instance._MQuestSpeedClear = result.speed_clear;
		// Report reads the stored _AchievementResult field rather than result, so the assignment
		// above must come first.
		AchievementHelper.instance.Report( UserDataManager.instance._AchievementResult );
		UserDataManager.instance._EventQuestEndActivatedTicketEffect = result.activated_ticket_effects;
	}
}
