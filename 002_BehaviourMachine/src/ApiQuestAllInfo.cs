/*
 * Fetches quest info from /quest/info and stores the result as _QuestAllOpened. Tutorial users
 * never reach the server: a bundled JSON asset is loaded instead and applied at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ApiQuestAllInfoReceiver
{
	public int master_version;
	public int user_id;
	public ApiQuestAllInfoResult result;
}
[Serializable]
public class ApiQuestAllInfoResult
{
	public AreaList[] area_list;
	public Info[] info;
}

public class ApiQuestAllInfo : ApiBase<ApiQuestAllInfoReceiver, ApiQuestAllInfo>
{
	protected override string GetApiPath()
	{
		return "/quest/info";
	}

	public void SendRequest(Action aOnSuccess = null, Action aOnError = null)
	{
		// In the tutorial branch, the dummy text goes into _Json and ApplyToUserData runs
		// directly. The success callback then fires synchronously, and no error callback is ever
		// used.
		if(UserDataManagerBase.t_user.isTutorialUser){
			_Json = Resources.Load<TextAsset>("Tutorial/DummyData/AllQuestOpened.json").text;
			ApplyToUserData();
			if(aOnSuccess != null){
				aOnSuccess();
			}
		}else{
			Dictionary<string, object> param = new Dictionary<string, object>();
			// type and event_id are fixed at 0 here. ApiQuestInfo lets the caller choose both.
			param.Add("type", 0);
			param.Add("event_id", 0);
			SetRequestURL(param, aOnSuccess, aOnError, true);
		}
	}

	protected override void ApplyToUserData()
	{
		UserDataManager.instance._QuestAllOpened = GetReceiver().result;
	}
}
