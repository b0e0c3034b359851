/*
 * Sends a friend id to /friend/regist and passes the returned friend rows to
 * UserDataManager.UpdateTUserFriend, the same update that ApiFriendStatus uses.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class ApiFriendRegistReceiver
{
	public int master_version;
	public int user_id;
	public ApiFriendRegistResult result;
}

[Serializable]
public class ApiFriendRegistResult
{
	public TUserFriend[] t_user_friend;
}

public class ApiFriendRegist : ApiBase<ApiFriendRegistReceiver, ApiFriendRegist>
{
	public ApiFriendRegist()
	{
	}

	protected override string GetApiPath()
	{
		return "/friend/regist";
	}
	
	public void SendRequest( int friend_id , Action aOnSuccess = null , Action aOnError = null )
	{
		Dictionary<string, object> request_condition = new Dictionary<string, object>();
		request_condition.Add("friend_id" , friend_id);
		SetRequestURL( request_condition, aOnSuccess, aOnError , true);
	}

	protected override void ApplyToUserData()
	{
		UserDataManager.UpdateTUserFriend(GetReceiver().result.t_user_friend);
	}
}
