/*
 * Requests the equipment list from /equip/index, filtered by an equipped value and a category, and
 * copies the returned equipment and slot arrays into UserDataManager. SendRequest puts both ints
 * into a name-value dictionary and passes it to SetRequestURL with the callbacks. ApplyToUserData
 * reads the parsed receiver's result and pushes each array to its own update method.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class ApiEquipIndexReceiver
{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiEquipIndexResult result;
}

[Serializable]
public class ApiEquipIndexResult
{
	public TUserEquip[] t_user_equip;
	public TUserEquipSlot[] t_user_equip_slot;
}

public class ApiEquipIndex : ApiBase<ApiEquipIndexReceiver, ApiEquipIndex>
{
	public ApiEquipIndex()
	{
	}

	protected override string GetApiPath()
	{
		return "/equip/index";
	}

	public void SendRequest(int equipped, int category , Action Success = null , Action Error = null )
	{
		Dictionary<string, object> request_condition = new Dictionary<string, object>();

		request_condition.Add("equipped", equipped);
		request_condition.Add("category", category);
		
		SetRequestURL(request_condition, Success, Error, true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		// The result object is used without a null check, so it must be present before either
		// array is applied.
		ApiEquipIndexResult result = GetReceiver().result;
		UserDataManager.UpdateTUserEquip(result.t_user_equip);
		UserDataManager.UpdateTUserEquipSlot(result.t_user_equip_slot);
	}
}
