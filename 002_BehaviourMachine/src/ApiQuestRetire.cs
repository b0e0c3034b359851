/*
 * Retires the current quest and applies the reply. ApplyToUserData updates the user quest rows and
 * stores the popup number as _TutorialPopupId. There are two overloads: one sends no body, and the
 * other sends a failure flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ApiQuestRetireReceiver
{
	public int master_version;
	public int user_id;
	public ApiQuestRetireResult result;
}
[Serializable]
public class ApiQuestRetireResult
{
	public TUserQuest[] t_user_quest;
	public int popup;
}


public class ApiQuestRetire : ApiBase<ApiQuestRetireReceiver, ApiQuestRetire>
{
	protected override string GetApiPath()
	{
		return "/quest/retire";
	}

	public void SendRequest(Action aOnSuccess = null, Action aOnError = null)
	{
		// This overload passes false as the last SetRequestURL argument, while every other request
		// in these files shown with that argument passes true.
		SetRequestURL(aOnSuccess, aOnError, false);
	}

	public void SendRequest(int failure_flag, Action aOnSuccess = null, Action aOnError = null)
	{
		Debug.LogError("TutorialPopUpRetire failure_flag = " + failure_flag);
		Dictionary<string, object> param = new Dictionary<string, object>();
		// The flag is sent as a string under the key failure_cnt_flag.
		param.Add("failure_cnt_flag", failure_flag.ToString());
		SetRequestURL(param, aOnSuccess, aOnError, true);
	}

	protected override void ApplyToUserData()
	{
		ApiQuestRetireResult aResult = GetReceiver().result;
		UserDataManagerBase.UpdateTUserQuest(aResult.t_user_quest);
		UserDataManager.instance._TutorialPopupId = aResult.popup;
	}
}
