/*
 * Sends a parameterless request to /exercise/reward and applies the returned weapon skill, user,
 * skill, equipment, material, title and present data to UserDataManager in one pass.
 */
using UnityEngine;

using System;

public class ApiExerciseRewardReceiver
{
	public int master_version;
	public int user_id;
	public ApiExerciseRewardResult result;
}

public class ApiExerciseRewardResult
{
	public TUserWeaponSkill[] t_user_weapon_skill;
	public TUser t_user;
	public TUserSkill[] t_user_skill;
	public TUserEquip[] t_user_equip;
	public TUserMaterial[] t_user_material;
	public TUserTitle[] t_user_title;
	public TUserPresent[] t_user_present;
}

public class ApiExerciseReward : ApiBase<ApiExerciseRewardReceiver, ApiExerciseReward>
{
	public ApiExerciseReward()
	{
	}

	protected override string GetApiPath()
	{
		return "/exercise/reward";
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
		// The result is read once and each table is then updated in turn. Because the result is
		// dereferenced directly, a missing result stops the method before any table is touched.
		ApiExerciseRewardResult result = GetReceiver().result;
		UserDataManager.UpdateTUserWeaponSkill( result.t_user_weapon_skill );
		UserDataManager.UpdateTUser(result.t_user);
		UserDataManager.UpdateTUserSkill(result.t_user_skill);
		UserDataManager.UpdateTUserEquip(result.t_user_equip);
		UserDataManager.UpdateTUserMaterial(result.t_user_material);
		UserDataManager.UpdateTUserTitle(result.t_user_title);
		UserDataManager.UpdateTUserPresent(result.t_user_present);
	}
};
