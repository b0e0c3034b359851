using UnityEngine;
using System;

[Serializable]
public class ApiSkillSellReceiver{
	public int master_version;	//整数	スキルマスタバージョン	
	public PhotonData photon;	// タッチ可
	public int user_id;	//整数	ログイン時に発行されたユーザID	stable session user_id
	public ApiSkillSellResult result;
}
/// <summary>
/// A sale returns the updated user and the skills remaining after it.
/// </summary>
[Serializable]
public class ApiSkillSellResult{
	public TUser t_user;
	public TUserSkill [] t_user_skill; // 成功時に取得したスキル
}
