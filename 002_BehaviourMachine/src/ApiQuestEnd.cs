/*
 * Reports a finished quest and applies the reward and state changes from the reply. GetApiPath
 * picks the tutorial or normal endpoint each time it is called, based on the current user's
 * tutorial flag. ApplyToUserData pushes each table array through its UserDataManagerBase updater.
 * It then overwrites four UserDataManager fields directly: status, achievement results, tutorial
 * popup id and activated ticket effects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ApiQuestEndReceiver
{
	public int master_version;
	public int user_id;
	public ApiQuestEndResult result;
}
[Serializable]
public class ApiQuestEndResult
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
	/// <summary>
	/// Holds the gold and exp ticket effects that were active when the quest ended.
	/// </summary>
	public QuestEndActivatedTicketEffect activated_ticket_effects;
}

[Serializable]
public class QuestEndActivatedTicketEffect
{
	public GameLibTicketEffect gold;
	public GameLibTicketEffect exp;
}

public class ApiQuestEnd : ApiBase<ApiQuestEndReceiver, ApiQuestEnd>
{
	protected override string GetApiPath()
	{
		if(UserDataManagerBase.t_user.isTutorialUser){
			return "/tutorial/quest/end";
		}else{
			return "/quest/end";
		}
	}

	public void SendRequest(int area_id, int quest_id, Action aOnSuccess = null, Action aOnError = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		// area_id and quest_id are sent as strings here, while ApiQuestStart sends them as ints.
		param.Add("area_id", area_id.ToString());
		param.Add("quest_id", quest_id.ToString());

		SetRequestURL(param, aOnSuccess, aOnError, true);
	}

	protected override void ApplyToUserData()
	{
		ApiQuestEndResult aResult = GetReceiver().result;
		UserDataManagerBase.UpdateTUser(aResult.t_user);
		UserDataManagerBase.UpdateTUserQuest(aResult.t_user_quest);
		UserDataManagerBase.UpdateTUserEquip(aResult.t_user_equip);
		UserDataManagerBase.UpdateTUserEquipSlot(aResult.t_user_equip_slot);
		UserDataManagerBase.UpdateTUserMaterial(aResult.t_user_material);
		UserDataManagerBase.UpdateTUserItem(aResult.t_user_item);
		UserDataManagerBase.UpdateTUserEquipRecord(aResult.t_user_equip_record);
		UserDataManagerBase.UpdateTUserSkill(aResult.t_user_skill);
		UserDataManagerBase.UpdateTUserPresent(aResult.t_user_present);
		// These four fields are replaced outright with the reply values, so a missing value in the
		// reply clears what was stored.
		UserDataManager.instance._TUserStatus = aResult.t_user_status;
		UserDataManager.instance._AchievementResult = aResult.achievement_result;
		// The reply's popup number is stored as the tutorial popup id, the same field that
		// ApiQuestRetire sets.
		UserDataManager.instance._TutorialPopupId = aResult.popup;
		UserDataManager.instance._QuestEndActivatedTicketEffect = aResult.activated_ticket_effects;
	}
}
