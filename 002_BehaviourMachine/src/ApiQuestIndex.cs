/*
 * Requests /quest/index with no parameters and passes the returned user quest rows to
 * UserDataManagerBase.UpdateTUserQuest.
 */
using UnityEngine;
using System;

[Serializable]
public class ApiQuestIndexReceiver{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiQuestIndexResult result;
}
[Serializable]
public class ApiQuestIndexResult
{
	public TUserQuest[] t_user_quest;
}

public class ApiQuestIndex : ApiBase<ApiQuestIndexReceiver, ApiQuestIndex>
{
	protected override string GetApiPath()
	{
		return "/quest/index";
	}
	
	public void SendRequest(Action Success = null, Action Error = null)
	{
		SetRequestURL(Success, Error, true);
	}

	protected override void ApplyToUserData()
	{
		UserDataManagerBase.UpdateTUserQuest(GetReceiver().result.t_user_quest);
	}
}
