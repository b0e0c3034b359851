/*
 * Composites a target skill from material skills, optionally for an equipment slot, on the
 * tutorial or normal endpoint. SendRequest writes the JSON body by hand from the target id and
 * level, the slot, and an array of Skills entries. GetReceiver is overridden to parse _Json with
 * LitJson. ApplyToUserData reads that parse once and applies the user, skills, equipment, slots
 * and status from the reply.
 */
using UnityEngine;
using System;
using System.Text;
using LitJson;

/// <summary>
/// A plain holder for one material entry (id, level, count), used only to build the request body.
/// </summary>
public class Skills  {
	public int  id;
	public int  lv;
	public int  num;
	
	public Skills( int aId, int aLv, int aNum ) {
		id  = aId;
		lv  = aLv;
		num = aNum;
	}
}

[Serializable]
public class ApiSkillCompositeReceiver
{
	public int master_version;	//整数	スキルマスタバージョン	
	public PhotonData photon;	// タッチ可
	public int user_id;	//整数	ログイン時に発行されたユーザID	stable session user_id
	public ApiSkillCompositeResult result; // スキル合成成功
}
[Serializable]
public class ApiSkillCompositeResult
{
	public TUser t_user;
	public TUserSkill[] t_user_skill; // 成功時に取得したスキル
	public TUserStatus t_user_status; // 成功時に取得した耐性
	public TUserEquip[] t_user_equip; // 成功時に取得した装備
	public TUserEquipSlot[] t_user_equip_slot; // 成功時に取得した装備スロット
}
public class ApiSkillComposite : ApiBase<ApiSkillCompositeReceiver, ApiSkillComposite>
{
	/// <summary>
	/// Parses _Json again on every call and does not cache the result.
	/// </summary>
	public override ApiSkillCompositeReceiver GetReceiver()
	{
		return JsonMapper.ToObject<ApiSkillCompositeReceiver>(_Json);
	}
	protected override string GetApiPath()
	{
		if(UserDataManagerBase.t_user.isTutorialUser){
			return "/tutorial/skill/composite";
		}else{
			return "/skill/composite";
		}
	}

	/// <summary>
	/// For example, target 10 at lv 2, user_equip_id 0, slot 0 and one Skills(5, 1, 3) produce
	/// {"target_skill_id":10,"target_skill_lv":2,"slot":{"user_equip_id":0,"no":0},"skills":[{"id":5,"lv":1,"num":3}]}.
	/// skills must not be null, because its Length is read.
	/// </summary>
	public void SendRequest(int target_skill_id, int target_skill_lv, Skills [] skills, long user_equip_id = 0, int slot_num = 0,  Action aOnSuccess = null, Action aOnError = null)
	{
		StringBuilder aBuilder = new StringBuilder();
		aBuilder.Append("{\"target_skill_id\":");
		aBuilder.Append(target_skill_id.ToString());
		aBuilder.Append(",\"target_skill_lv\":");
		aBuilder.Append(target_skill_lv.ToString());
		aBuilder.Append(",\"slot\":{\"user_equip_id\":");
		aBuilder.Append(user_equip_id.ToString());
		aBuilder.Append(",\"no\":");
		aBuilder.Append(slot_num.ToString());
		aBuilder.Append("},\"skills\":[");
		for( int i = 0; i < skills.Length; i ++){
			aBuilder.Append("{\"id\":");
			aBuilder.Append(skills[i].id.ToString());
			aBuilder.Append(",\"lv\":");
			aBuilder.Append(skills[i].lv.ToString());
			aBuilder.Append(",\"num\":");
			aBuilder.Append(skills[i].num.ToString());
			aBuilder.Append("}");
			// A comma goes between entries but not after the last one. An empty array yields
			// "skills":[].
			if(i != skills.Length - 1){
				aBuilder.Append(",");
			}
		}
		aBuilder.Append("]}");
		SetRequestURL(aBuilder.ToString(), aOnSuccess, aOnError, true);
	}
	
	protected override void ApplyToUserData(){
		ApiSkillCompositeResult aResult = GetReceiver().result;
		UserDataManagerBase.UpdateTUser(aResult.t_user);
		UserDataManagerBase.UpdateTUserSkill(aResult.t_user_skill);
		UserDataManagerBase.UpdateTUserEquip(aResult.t_user_equip);
		UserDataManagerBase.UpdateTUserEquipSlot(aResult.t_user_equip_slot);
		UserDataManager.instance._TUserStatus = aResult.t_user_status;
	}
}
