/*
 * Sends the user's comment text to /friend/comment and applies the returned user row to
 * UserDataManager.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class ApiFriendCommentReceiver
{
	public int master_version;
	public int user_id;
	public ApiFriendCommentResult result;
}

[Serializable]
public class ApiFriendCommentResult
{
	public TUser t_user;
}

public class ApiFriendComment : ApiBase<ApiFriendCommentReceiver, ApiFriendComment>
{
	public ApiFriendComment()
	{
	}

	protected override string GetApiPath()
	{
		return "/friend/comment";
	}
	public void SendRequest(string comment, Action aOnSuccess = null , Action aOnError = null )
	{
		Dictionary<string, object> request_condition = new Dictionary<string, object>();
		
		// The comment is added as given, with no length or null check in this method.
		request_condition.Add("comment", comment);
		
		SetRequestURL(request_condition, aOnSuccess, aOnError, true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		UserDataManager.UpdateTUser(GetReceiver().result.t_user);
	}
}
