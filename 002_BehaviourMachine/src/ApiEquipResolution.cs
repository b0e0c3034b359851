/*
 * Sends a request to break down a list of equipment and applies the returned user, equipment,
 * slot, material and skill data to UserDataManager. GetApiPath switches to the tutorial route for
 * tutorial users. SendRequest writes the ids as a JSON array by hand and passes the string body to
 * SetRequestURL.
 */
using UnityEngine;

using System;
using System.Text;

[Serializable]
public class ApiEquipResolutionReceiver
{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiEquipResolutionResult result;
}

[Serializable]
public class ApiEquipResolutionResult
{
	public TUser t_user;
	public TUserEquip[] t_user_equip;
	public TUserEquipSlot[] t_user_equip_slot;
	public TUserSkill[] t_user_skill;
	public TUserMaterial[] t_user_material;
}

public class ApiEquipResolution : ApiBase<ApiEquipResolutionReceiver, ApiEquipResolution>
{
	public ApiEquipResolution()
	{
	}

	protected override string GetApiPath()
	{
		if(UserDataManager.t_user.isTutorialUser)
		{
			return "/tutorial/equip/resolution";
		}
		return "/equip/resolution";
	}

	public void SendRequest(long[] user_equip_id , Action aOnSuccess = null , Action aOnError = null )
	{
		StringBuilder builder = new StringBuilder();

		builder.Append( "{\"equip_list\":[" );
		// A comma is written between ids but not after the last one. For example, {5, 8} gives
		// {"equip_list":[5,8]}, and an empty array gives {"equip_list":[]}.
		for( int i = 0; i < user_equip_id.Length; i++ )
		{
			builder.Append( user_equip_id[i].ToString() );
			if( i != user_equip_id.Length - 1 ) {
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
		ApiEquipResolutionResult result = GetReceiver().result;
		UserDataManager.UpdateTUser( result.t_user );
		UserDataManager.UpdateTUserEquip( result.t_user_equip );
		UserDataManager.UpdateTUserEquipSlot( result.t_user_equip_slot );
		UserDataManager.UpdateTUserMaterial( result.t_user_material );
		UserDataManager.UpdateTUserSkill( result.t_user_skill );
	}
}
