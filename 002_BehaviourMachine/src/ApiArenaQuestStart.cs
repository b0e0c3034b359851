using System;
using System.Collections.Generic;

[Serializable]
public class ApiArenaQuestStartReceiver
{
	public int master_version;
	public int user_id;
	public ApiArenaQuestStartResult result;
}

[Serializable]
public class ApiArenaQuestStartResult
{
	public TUserEquipRecord[] t_user_equip_record;
	public TUserQuest[] t_user_quest;
	public TUserItem[] t_user_item;
}

/// <summary>
/// Starts an arena quest, like ApiQuestStart; the server checks and takes the arena ticket, so the
/// items come back as well.
/// </summary>
public class ApiArenaQuestStart : ApiBase<ApiArenaQuestStartReceiver, ApiArenaQuestStart>
{
	protected override string GetApiPath()
	{
		return "/arenaquest/start";
	}

	/// <summary>
	/// item_id is optional; zero means none and the key is then left out.
	/// </summary>
	public void SendRequest(int area_id, int quest_id, Action aOnSuccess = null, Action aOnError = null, int item_id = 0)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("area_id", area_id);
		param.Add("quest_id", quest_id);
		if (item_id != 0)
		{
			param.Add("item_id", item_id);
		}

		SetRequestURL(param, aOnSuccess, aOnError, true);
	}

	protected override void ApplyToUserData()
	{
		ApiArenaQuestStartResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUserEquipRecord(result.t_user_equip_record);
		UserDataManagerBase.UpdateTUserQuest(result.t_user_quest);
		UserDataManagerBase.UpdateTUserItem(result.t_user_item);
	}
}
