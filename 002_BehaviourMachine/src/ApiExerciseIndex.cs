/*
 * Fetches the user's weapon skill data from /exercise/index with no parameters and applies the
 * returned array to UserDataManager through UpdateTUserWeaponSkill.
 */
using UnityEngine;

using System;

[Serializable]
public class ApiExerciseIndexReceiver
{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiExerciseIndexResult result;
}

[Serializable]
public class ApiExerciseIndexResult
{
	public TUserWeaponSkill[] t_user_weapon_skill;
}

public class ApiExerciseIndex : ApiBase<ApiExerciseIndexReceiver, ApiExerciseIndex>
{
	public ApiExerciseIndex()
	{
	}

	protected override string GetApiPath()
	{
		return "/exercise/index";
	}
	/// <summary>
	/// リクエストボディを設定する用
	/// </summary>
	public void SendRequest(Action aOnSuccess = null , Action aOnError = null )
	{
		SetRequestURL(aOnSuccess, aOnError, true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		// Only the weapon skill array is applied. The receiver's photon, user_id and
		// master_version fields are left unused by this method.
		UserDataManager.UpdateTUserWeaponSkill( GetReceiver().result.t_user_weapon_skill );
	}
};
