/*
 * Starts an event quest for an area and a quest, optionally with an item, and applies the returned
 * event stamina and equipment records to UserDataManager.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiEventQuestStartReceiver
{
	public int master_version;
	public int user_id;
	public ApiEventQuestStartResult result;
}

[Serializable]
public class ApiEventQuestStartResult
{
	public TUserEventStamina		t_user_event_stamina;
	public TUserEquipRecord[]		t_user_equip_record;
}

public class ApiEventQuestStart : ApiBase<ApiEventQuestStartReceiver, ApiEventQuestStart>
{
	public ApiEventQuestStart()
	{
	}

	protected override string GetApiPath()
	{
		return "/eventquest/start";
	}
	
	public void SendRequest( int area_id , int quest_id , Action aOnSuccess = null , Action aOnError = null, int item_id = 0 )
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("area_id" , area_id);
		data.Add("quest_id" , quest_id);
		// item_id is optional. The default of 0 leaves the key out of the request entirely, so an
		// item id of 0 cannot be sent.
		if (item_id != 0) {
			data.Add("item_id" , item_id);
		}
		
		SetRequestURL( data, aOnSuccess, aOnError , true);
	}
	
	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		// Only these two tables are updated, each read through its own GetReceiver call.
		UserDataManager.UpdateTUserEventStamina( GetReceiver().result.t_user_event_stamina );
		UserDataManager.UpdateTUserEquipRecord(GetReceiver().result.t_user_equip_record);
	}
}
