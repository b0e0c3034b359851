/*
 * Asks the server to evolve one equipment item by its user_equip_id, sending tutorial users to
 * /tutorial/equip/evolution instead. It then writes the returned user, equipment, slot, skill and
 * material records to local data and reports the achievement result from the reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ApiEquipEvolution : ApiBase<ApiEquipEvolutionReceiver, ApiEquipEvolution>
{
	public ApiEquipEvolution()
	{
	}

	protected override string GetApiPath()
	{
		if(UserDataManager.t_user.isTutorialUser)
		{
			return "/tutorial/equip/evolution";
		}
		return "/equip/evolution";
	}

	public void SendRequest(long user_equip_id , Action aOnSuccess = null , Action aOnError = null )
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		data.Add("user_equip_id", user_equip_id);	// 強化する装備のID

		SetRequestURL( data, aOnSuccess, aOnError , true);
	}

	protected override void ApplyToUserData()
	{
		ApiEquipEvolutionResult result = GetReceiver().result;
		UserDataManager.UpdateTUser( result.t_user );
		UserDataManager.UpdateTUserEquip( result.t_user_equip );
		UserDataManager.UpdateTUserEquipSlot( result.t_user_equip_slot );
		UserDataManager.UpdateTUserSkill( result.t_user_skill );
		UserDataManager.UpdateTUserMaterial( result.t_user_material );

		// The achievement result is first stored on UserDataManager.instance, and that stored
		// value is what gets passed to AchievementHelper.Report.
		UserDataManager.instance._AchievementResult = result.achievement_result;
		AchievementHelper.instance.Report( UserDataManager.instance._AchievementResult );
	}

}
