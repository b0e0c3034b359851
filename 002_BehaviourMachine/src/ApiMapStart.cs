/*
 * Starts a map, then stores the returned active quest and symbol interval override on the user
 * data manager. The request path depends on whether the current user is a tutorial user.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiMapStartReceiver
{
	public int				master_version;
	public int				user_id;
	public ApiMapStartResult		result;
}

[Serializable]
public class ApiMapStartResult
{
	public QuestActive		active;
	public SymbolIntervalOverride		symbol_interval_over_ride;
}

[Serializable]
public class SymbolIntervalOverride
{
	public float interval;
	public string to_at;
}

public class ApiMapStart : ApiBase<ApiMapStartReceiver, ApiMapStart>
{
	public ApiMapStart () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		// The flag is read on every call, so its value at send time picks either the tutorial
		// endpoint or the normal one.
		if(UserDataManagerBase.t_user.isTutorialUser)
		{
			return "/tutorial/map/start";

		}
		else
		{
			return "/map/start";
		}
	}


	public void SendRequest(
		int map_id,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		Dictionary<string, object> sendnameValue = new Dictionary<string, object>();
		// Unlike the end request, map_id is added here as an int rather than a string.
		sendnameValue.Add("map_id", map_id);

		SetRequestURL(sendnameValue, aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		ApiMapStartResult result = GetReceiver().result;

		UserDataManager.instance._QuestActive = result.active;

		UserDataManager.instance._SymbolIntervalOverride = result.symbol_interval_over_ride;

	}

}
