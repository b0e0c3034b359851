/*
 * Requests /skill/index with no parameters and passes the returned skill rows to
 * UserDataManagerBase.UpdateTUserSkill.
 */
using UnityEngine;
using System;

public class ApiSkillIndexReceiver{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiSkillIndexResult result;
}
public class ApiSkillIndexResult{
	public TUserSkill[] t_user_skill;
}

public class ApiSkillIndex : ApiBase<ApiSkillIndexReceiver, ApiSkillIndex>
{
	protected override string GetApiPath()
	{
		return "/skill/index";
	}
	
	public void SendRequest(Action aOnSuccess = null, Action aOnError = null)
	{
		SetRequestURL(aOnSuccess, aOnError, true);
	}

	protected override void ApplyToUserData()
	{
		UserDataManagerBase.UpdateTUserSkill(GetReceiver().result.t_user_skill);
	}
}
