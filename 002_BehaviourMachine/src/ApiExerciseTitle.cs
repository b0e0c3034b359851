/*
 * Sets the user's selected title through /exercise/title and applies the returned title list to
 * UserDataManager.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class ApiExerciseTitleReceiver
{
	public int master_version;
	public int user_id;
	public ApiExerciseTitleResult result;
}

[Serializable]
public class ApiExerciseTitleResult
{
	public TUserTitle[] t_user_title;
}

[Serializable]
public class ApiExerciseTitle : ApiBase<ApiExerciseTitleReceiver, ApiExerciseTitle>
{
	public ApiExerciseTitle()
	{
	}

	protected override string GetApiPath()
	{
		return "/exercise/title";
	}
	/// <summary>
	/// リクエストボディを設定する用
	/// </summary>
	/// <param name="title_id">selected title id (if null set 0)</param>
	public void SendRequest(int title_id , Action aOnSuccess = null , Action aOnError = null )
	{
		// title_id = 0 はtitle_idに何も設定されてないよ default
		if(title_id == 0)
		{		
			// A title_id of 0 sends no parameters at all, rather than sending title_id with the
			// value 0.
			SetRequestURL(aOnSuccess, aOnError, true);
		}
		else
		{
			// Any other id, including a negative one, is sent as the title_id parameter.
			Dictionary<string, object> request_condition = new Dictionary<string, object>();
			
			request_condition.Add("title_id" , title_id);
			
			SetRequestURL(request_condition, aOnSuccess, aOnError, true);
		}
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		UserDataManager.UpdateTUserTitle(GetReceiver().result.t_user_title);
	}
};
