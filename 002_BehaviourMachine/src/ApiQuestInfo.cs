/*
 * Fetches quest-opened info for a given type and event and stores the result as _QuestOpened.
 * Tutorial users get a bundled JSON file chosen by their tutorial step, and it is applied without
 * any network call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ApiQuestInfoReceiver{
	public int master_version;
	public int user_id;
	public ApiQuestInfoResult result;
}
[Serializable]
public class ApiQuestInfoResult{
	/// <summary>
	/// Here area_list is a single AreaList, while ApiQuestAllInfoResult holds an array of them.
	/// </summary>
	public AreaList area_list;
	public Info[] info;
}

[Serializable]
public class Info{
	public string area_select_img;
	public string area_select_msg;
	public int area_select_type;
	public int badge_at_town;
	public string to_at;
}

public class ApiQuestInfo : ApiBase<ApiQuestInfoReceiver, ApiQuestInfo>
{
	protected override string GetApiPath()
	{
		return "/quest/info";
	}

	public void SendRequest(int type, int event_id, Action aOnSuccess = null, Action aOnError = null)
	{
		if(UserDataManagerBase.t_user.isTutorialUser){
			// Picks the file by thresholds: step 12 or more gives _4, 10–11 gives _3, 7–9 gives
			// _2, and anything lower gives _1. For example, step 10 loads QuestOpened_3.
			int step = (int)TutorialManager.GetTutorialStep();
			if(step > 11){
				_Json = Resources.Load<TextAsset>("Tutorial/DummyData/QuestOpened_4.json").text;

			}else if(step > 9){
				_Json = Resources.Load<TextAsset>("Tutorial/DummyData/QuestOpened_3.json").text;
			}else if(step > 6){
				_Json = Resources.Load<TextAsset>("Tutorial/DummyData/QuestOpened_2.json").text;
			}else{
				_Json = Resources.Load<TextAsset>("Tutorial/DummyData/QuestOpened_1.json").text;
			}
			// Runs synchronously with the loaded text, then fires the success callback. aOnError
			// is never called in this branch.
			ApplyToUserData();

			if(aOnSuccess != null){
				aOnSuccess();
			}
		}else{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("type", type);
			param.Add("event_id", event_id);
			SetRequestURL(param, aOnSuccess, aOnError, true);
		}
	}

	protected override void ApplyToUserData()
	{
		UserDataManager.instance._QuestOpened = GetReceiver().result;
	}
}
