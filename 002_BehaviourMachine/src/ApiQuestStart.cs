/*
 * Starts a quest on the tutorial or normal endpoint, chosen by the user's tutorial flag at call
 * time. It sends area and quest ids and, optionally, an item. On reply it updates the equip
 * records and user quest rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ApiQuestStartReceiver
{
	public int master_version;
	public int user_id;
	public ApiQuestStartResult result;
}
[Serializable]
public class ApiQuestStartResult
{
	public TUserEquipRecord[] t_user_equip_record;
	public TUserQuest[] t_user_quest;
	public TUserItem[] t_user_item;
}

public class ApiQuestStart : ApiBase<ApiQuestStartReceiver, ApiQuestStart>
{
	protected override string GetApiPath()
	{
		if(UserDataManagerBase.t_user.isTutorialUser){
			return "/tutorial/quest/start";
		}else{
			return "/quest/start";
		}
	}

	public void SendRequest(int area_id, int quest_id, Action aOnSuccess = null, Action aOnError = null, int item_id = 0)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("area_id", area_id);
		param.Add("quest_id", quest_id);
		// An item_id of 0 means "no item", and the key is then left out. For example, (3, 12)
		// sends only area_id and quest_id, while (3, 12, item_id: 5) also sends item_id 5.
		if(item_id != 0){
			param.Add("item_id", item_id);
		}

		SetRequestURL(param, aOnSuccess, aOnError, true);
	}

	protected override void ApplyToUserData()
	{
		UserDataManagerBase.UpdateTUserEquipRecord(GetReceiver().result.t_user_equip_record);
		UserDataManagerBase.UpdateTUserQuest(GetReceiver().result.t_user_quest);
	}
}
