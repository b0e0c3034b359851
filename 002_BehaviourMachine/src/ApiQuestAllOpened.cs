/*
 * Sends the same /quest/info request with type 0 and event_id 0, but has no tutorial branch. It
 * writes the same _QuestAllOpened field as ApiQuestAllInfo, so the later reply overwrites the
 * earlier one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ApiQuestAllOpenedReceiver
{
	public int master_version;
	public int user_id;
	public ApiQuestAllInfoResult result;
}

public class ApiQuestAllOpened : ApiBase<ApiQuestAllOpenedReceiver, ApiQuestAllOpened>
{
	protected override string GetApiPath()
	{
		return "/quest/info";
	}

	public void SendRequest(Action aOnSuccess = null, Action aOnError = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("type", 0);
		param.Add("event_id", 0);
		SetRequestURL(param, aOnSuccess, aOnError, true);
	}

	protected override void ApplyToUserData()
	{
		UserDataManager.instance._QuestAllOpened = GetReceiver().result;
	}
}
