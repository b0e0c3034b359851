/*
 * Sends an equipment power-up request with a hand-built JSON body and applies the returned user,
 * equipment, materials, power-up type and status to UserDataManager. GetApiPath picks the tutorial
 * route when the current user is a tutorial user, so one request class serves both flows.
 * SendRequest serializes the material map itself and passes the finished string to SetRequestURL
 * instead of using a dictionary.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Text;

[Serializable]
public class ApiEquipPowerUpReceiver
{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiEquipPowerUpResult result;
}

[Serializable]
public class ApiEquipPowerUpResult
{
	public TUser t_user;
	public TUserEquip[] t_user_equip;
	public TUserMaterial[] t_user_material;
	public int type;
	public TUserStatus t_user_status;
}

public class ApiEquipPowerUp : ApiBase<ApiEquipPowerUpReceiver, ApiEquipPowerUp>
{
	public ApiEquipPowerUp()
	{
	}

	protected override string GetApiPath()
	{
		if(UserDataManager.t_user.isTutorialUser)
		{
			return "/tutorial/equip/powerup";
		}
		return "/equip/powerup";
	}

	public void SendRequest(long user_equip_id , Dictionary<int , int> material_list , Action aOnSuccess = null , Action aOnError = null )
	{
		StringBuilder builder = new StringBuilder();

		// Example: id 42 with materials {7:3, 9:1} yields
		// {"user_equip_id":42,"material_list":{"7":3,"9":1}}. Material ids become quoted JSON keys
		// and the counts stay bare numbers.
		builder.Append( "{\"user_equip_id\":" );
		builder.Append( user_equip_id.ToString() );
		builder.Append( ",\"material_list\":{" );
		foreach( int material_id in material_list.Keys ) {
			builder.Append( "\"" );
			builder.Append( material_id.ToString() );
			builder.Append( "\":" );
			builder.Append( material_list[material_id] );
			builder.Append( "," );
		}
		// Removes the comma written after the last material entry before both braces are closed.
		builder.Remove( builder.Length - 1 , 1 );
		builder.Append( "}}" );

		DebFunc.Log( builder.ToString() );

		SetRequestURL( builder.ToString() , aOnSuccess, aOnError , true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		ApiEquipPowerUpResult result = GetReceiver().result;
		UserDataManager.UpdateTUser( result.t_user );
		UserDataManager.UpdateTUserEquip( result.t_user_equip );
		UserDataManager.UpdateTUserMaterial( result.t_user_material );
		UserDataManager.instance._EquipPowerUpType = result.type;
		UserDataManager.instance._TUserStatus      = result.t_user_status;
	}
}
