/*
 * Activates an event quest by id and applies the returned user, item, event stamina and event
 * points to UserDataManager, then stores the event rank. SendRequest sends event_id through the
 * dictionary overload of SetRequestURL. ApplyToUserData calls GetReceiver again for each field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiEventQuestActiveReceiver
{
	public int timestamp;
	public int master_version;
	public int invite_version;
	public int user_id;
	public ApiEventQuestActiveResult result;
}

[Serializable]
public class ApiEventQuestActiveResult
{
	public TUser t_user;
	public TUserItem[] t_user_item;
	public TUserEventStamina t_user_event_stamia;
	public TUserEventPoints t_user_event_points;
	public EventRanking ranking;
}

public class ApiEventQuestActive : ApiBase<ApiEventQuestActiveReceiver, ApiEventQuestActive>
{
	public ApiEventQuestActive()
	{
	}

	protected override string GetApiPath()
	{
		return "/eventquest/active";
	}

	public void SendRequest(int event_id, Action aOnSuccess = null , Action aOnError = null )
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		data.Add("event_id", event_id);	// 実行するイベント情報のtoID
		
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
		// The rank is read through result.ranking. A response without a ranking object therefore
		// fails here, after the four updates above have already been applied.
		UserDataManager.gEventRanking = GetReceiver().result.ranking.rank;
	}
}
