/*
 * Ends an arena quest and applies what the server sends back. SendRequest posts the area and quest
 * ids to /arenaquest/end through SetRequestURL, and GetReceiver() then yields an
 * ApiArenaQuestEndReceiver whose result holds the user's changed tables. ApplyToUserData passes
 * each table array to its UserDataManagerBase update method. It stores status, achievement
 * results, the tutorial popup id and the activated ticket effects directly on
 * UserDataManager.instance.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiArenaQuestEndReceiver
{
	/// <summary>
	/// master_version and user_id arrive with the reply, but ApplyToUserData reads only result.
	/// </summary>
	public int master_version;
	public int user_id;
	public ApiArenaQuestEndResult result;
}

[Serializable]
public class ApiArenaQuestEndResult
{
	public TUser t_user;
	public TUserQuest[] t_user_quest;
	public TUserEquip[] t_user_equip;
	public TUserEquipSlot[] t_user_equip_slot;
	public TUserPresent[] t_user_present;
	public TUserMaterial[] t_user_material;
	public TUserItem[] t_user_item;
	public TUserEquipRecord[] t_user_equip_record;
	public TUserSkill[] t_user_skill;
	public TUserStatus t_user_status;
	public int[] achievement_result;
	public int popup;
	public QuestEndActivatedTicketEffect activated_ticket_effects;
}

/// <summary>
/// Ends an arena quest, like ApiQuestEnd: the rewards, the quest record and the user come back.
/// </summary>
public class ApiArenaQuestEnd : ApiBase<ApiArenaQuestEndReceiver, ApiArenaQuestEnd>
{
	protected override string GetApiPath()
	{
		return "/arenaquest/end";
	}

	/// <summary>
	/// Ids are sent as strings, as ApiQuestEnd sends them.
	/// </summary>
	public void SendRequest(int area_id, int quest_id, Action aOnSuccess = null, Action aOnError = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("area_id", area_id.ToString());
		param.Add("quest_id", quest_id.ToString());

		SetRequestURL(param, aOnSuccess, aOnError, true);
	}

	protected override void ApplyToUserData()
	{
		ApiArenaQuestEndResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUser(result.t_user);
		UserDataManagerBase.UpdateTUserQuest(result.t_user_quest);
		UserDataManagerBase.UpdateTUserEquip(result.t_user_equip);
		UserDataManagerBase.UpdateTUserEquipSlot(result.t_user_equip_slot);
		UserDataManagerBase.UpdateTUserMaterial(result.t_user_material);
		UserDataManagerBase.UpdateTUserItem(result.t_user_item);
		UserDataManagerBase.UpdateTUserEquipRecord(result.t_user_equip_record);
		UserDataManagerBase.UpdateTUserSkill(result.t_user_skill);
		UserDataManagerBase.UpdateTUserPresent(result.t_user_present);
		// These four values replace the earlier ones outright instead of going through an update
		// method, so a reply without them leaves null or 0 in their place.
		UserDataManager.instance._TUserStatus = result.t_user_status;
		UserDataManager.instance._AchievementResult = result.achievement_result;
		UserDataManager.instance._TutorialPopupId = result.popup;
		UserDataManager.instance._QuestEndActivatedTicketEffect = result.activated_ticket_effects;
	}
}
