/*
 * Requests the friend list filtered by a set of status values and stores the returned array in
 * UserDataManager. The file also declares UserParam, a serializable record of stat values.
 * SendRequest writes the statuses as a JSON array by hand. ApplyToUserData overwrites the same
 * field that ApiFriendDataIndex writes, so whichever response is applied last decides the stored
 * list.
 */
using UnityEngine;

using System;
using System.Text;

[Serializable]
public class ApiFriendIndexReceiver
{
	public int timestamp;
	public int master_version;
	public int invite_version;
	public int user_id;
	public ApiFriendIndexResult result;
}

[Serializable]
public class ApiFriendIndexResult
{
	public PublicUserData[] friend_list;
}

[Serializable]
public class UserParam
{
	public int lv;
	public int cost;
	public int hp;
	public int atk;
	public int def;
	public int spell_atk;
	public int spell_def;
	public int avoid;
	public int critical;
	public int active_flag;
	public int passive_flag;
	public int overall;	// 力（メインのスキルツリーのみ適用、combat_powerの前身。0＝サブスキル選択中）
};

public class ApiFriendIndex : ApiBase<ApiFriendIndexReceiver, ApiFriendIndex>
{
	public ApiFriendIndex()
	{

	}

	protected override string GetApiPath()
	{
		return "/friend/index";
	}

	public void SendRequest( int[] status_list , Action aOnSuccess = null , Action aOnError = null )
	{
		StringBuilder builder = new StringBuilder();

		builder.Append( "{\"status_list\":[" );
		// Statuses are joined by commas with no trailing comma. For example, {1, 2} gives
		// {"status_list":[1,2]}, and an empty array gives an empty list.
		for( int i = 0; i < status_list.Length; i++ )
		{
			builder.Append( status_list[i].ToString() );
			if( i != status_list.Length - 1 ) {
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
		UserDataManager.instance._TUserFriendListList = GetReceiver().result.friend_list;
	}
}
