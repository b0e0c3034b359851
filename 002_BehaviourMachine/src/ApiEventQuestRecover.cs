/*
 * Posts an event id and a use_item value to /eventquest/recover and applies the returned user,
 * items, event stamina and event points to UserDataManager. SendRequest uses the dictionary
 * overload of SetRequestURL. ApplyToUserData calls GetReceiver again for each of the four fields
 * instead of keeping the result in a local.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiEventQuestRecoverReceiver
{
	public int master_version;
	public int user_id;
	public ApiEventQuestRecoverResult result;
}

[Serializable]
public class ApiEventQuestRecoverResult
{
	public TUser t_user;
	public TUserItem[] t_user_item;
	public TUserEventStamina t_user_event_stamia;
	public TUserEventPoints t_user_event_points;
}

public class ApiEventQuestRecover : ApiBase<ApiEventQuestRecoverReceiver, ApiEventQuestRecover>
{
	public ApiEventQuestRecover()
	{
	}

	protected override string GetApiPath()
	{
		return "/eventquest/recover";
	}

	public void SendRequest(int event_id, int use_item , Action aOnSuccess = null , Action aOnError = null )
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		// Both values are added as the ints the caller gives, with no range check here.
		data.Add("event_id", event_id);	// 実行するイベント情報のtoID
		data.Add("use_item", use_item);
		
		SetRequestURL( data, aOnSuccess, aOnError , true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		UserDataManager.UpdateTUser( GetReceiver().result.t_user );
		UserDataManager.UpdateTUserItem( GetReceiver().result.t_user_item );
		UserDataManager.UpdateTUserEventStamina( GetReceiver().result.t_user_event_stamia );
		UserDataManager.UpdateTUserEventPoints( GetReceiver().result.t_user_event_points );
	}
}
