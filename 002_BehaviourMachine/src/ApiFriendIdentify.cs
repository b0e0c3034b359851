/*
 * Looks up one user by friend id through /friend/identify and stores the returned public data in
 * UserDataManager's _TUserFriendList.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class ApiFriendIdentifyReceiver
{
	public int timestamp;
	public int master_version;
	public int invite_version;
	public int user_id;
	public ApiFriendIdentifyResult result;
}

[Serializable]
public class ApiFriendIdentifyResult
{
	public PublicUserData friend;
}

public class ApiFriendIdentify : ApiBase<ApiFriendIdentifyReceiver, ApiFriendIdentify>
{
	public ApiFriendIdentify()
	{
	}

	protected override string GetApiPath()
	{
		return "/friend/identify";
	}

	public void SendRequest(int friend_id, Action aOnSuccess = null , Action aOnError = null )
	{
		Dictionary<string, object> request_condition = new Dictionary<string, object>();
		
		request_condition.Add("friend_id", friend_id);
		
		
		SetRequestURL(request_condition, aOnSuccess, aOnError, true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		// A single PublicUserData is stored, not an array, and it replaces any earlier lookup
		// result.
		UserDataManager.instance._TUserFriendList = GetReceiver().result.friend;
	}
}
