/*
 * Requests public data for a list of friend ids and stores the returned array in UserDataManager's
 * _TUserFriendListList. SendRequest writes the ids as a JSON array by hand and passes the string
 * to SetRequestURL.
 */
using UnityEngine;

using System;
using System.Text;

[Serializable]
public class ApiFriendDataReceiver
{
	public int master_version;
	public int user_id;
	public ApiFriendDataResult result;
}

[Serializable]
public class ApiFriendDataResult
{
	public PublicUserData[] freind_list_list;
}

public class ApiFriendDataIndex : ApiBase<ApiFriendDataReceiver, ApiFriendDataIndex>
{
	public ApiFriendDataIndex() { }

	protected override string GetApiPath()
	{
		return "/friend/data";
	}

	public void SendRequest( int[] freind_list , Action aOnSuccess = null , Action aOnError = null )
	{
		StringBuilder builder = new StringBuilder();

		builder.Append( "{\"friend_id_list\":[" );
		// Ids are joined by commas into a JSON array. For example, {3, 10} gives
		// {"friend_id_list":[3,10]}, and an empty array sends an empty list.
		for( int i = 0; i < freind_list.Length; i++ )
		{
			builder.Append( freind_list[i].ToString() );
			if( i != freind_list.Length - 1 ) {
				builder.Append( "," );
			}
		}
		builder.Append( "]}" );

		DebFunc.Log( builder.ToString() );
		
		SetRequestURL( builder.ToString() , aOnSuccess, aOnError , true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		// Assigns the array directly, replacing the stored list. ApiFriendIndex writes to the same
		// field.
		UserDataManager.instance._TUserFriendListList = GetReceiver().result.freind_list_list;
	}
};
