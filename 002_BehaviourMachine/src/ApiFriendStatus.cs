/*
 * Sends a friend id and a status value to /friend/status and passes the returned friend rows to
 * UserDataManager.UpdateTUserFriend. Both values go through the dictionary overload of
 * SetRequestURL as ints, and the status number is not checked here.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class ApiFriendStatusReceiver
{
	public int master_version;
	public int user_id;
	public ApiFriendStatusResult result;
}

[Serializable]
public class ApiFriendStatusResult
{
	public TUserFriend[] t_user_friend;
}

public class ApiFriendStatus : ApiBase<ApiFriendStatusReceiver, ApiFriendStatus>
{
	public ApiFriendStatus()
	{
	}

	protected override string GetApiPath()
	{
		return "/friend/status";
	}
	
	public void SendRequest( int friend_id , int status , Action aOnSuccess = null , Action aOnError = null )
	{
		Dictionary<string, object> request_condition = new Dictionary<string, object>();

		request_condition.Add("friend_id" , friend_id);
		request_condition.Add("status" , status);

		SetRequestURL( request_condition, aOnSuccess, aOnError , true);
	}

	protected override void ApplyToUserData()
	{
		UserDataManager.UpdateTUserFriend(GetReceiver().result.t_user_friend);
	}
}
