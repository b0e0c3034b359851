/*
 * Places or removes a skill in one slot of a piece of equipment and applies the returned slot,
 * skill, equipment, user and status data to UserDataManager. SetSkillSlotData normalizes the slot
 * values first. SendRequest then fills a JSON template with those values, the equipment id and the
 * swap flag, and passes the string to SetRequestURL. GetApiPath chooses the tutorial route for
 * tutorial users.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

[Serializable]
public class ApiEquipSlotReceiver
{
	public int master_version;
	public PhotonData photon;
	public ApiEquipSlotResult result;
}

[Serializable]
public class ApiEquipSlotResult
{
	public TUserEquipSlot[] t_user_equip_slot;
	public TUserSkill[] t_user_skill;
	public TUserEquip[] t_user_equip;
	public TUser t_user;
	public TUserStatus t_user_status;
}

/// <summary>
/// Holds one slot assignment. The constructor treats -1 and 0 alike for both the skill id and the
/// level: the skill id becomes 0 and the level becomes 999, so callers may pass either value to
/// mean none.
/// </summary>
public class SetSkillSlotData
{
	public int _SlotNum;
	public int _SkillId;
	public int _SkillLv;
	public SetSkillSlotData( int aSlotNum, int aSkillId, int aSkillLv )
	{
		if(aSkillId == -1 || aSkillId == 0)
		{
			_SkillId = 0;	// なし
		}
		else
		{
			_SkillId = aSkillId;
		}
		if(aSkillLv == -1 || aSkillLv == 0)
		{
			// なし
			_SkillLv = 999;
		}
		else
		{
			_SkillLv = aSkillLv;
		}

		_SlotNum = aSlotNum;
	}
}

public class ApiEquipSlot : ApiBase<ApiEquipSlotReceiver, ApiEquipSlot>
{
	public ApiEquipSlot()
	{
	}

	protected override string GetApiPath()
	{
		if(UserDataManager.t_user.isTutorialUser)
		{
			return "/tutorial/equip/slot";
		}
		return "/equip/slot";
	}

	/// <summary>
	/// リクエストボディを設定する用
	/// </summary>
	/// <param name="user_equip_id">装備ID</param>
	/// <param name="aSetSkillSlotData">スロットにいれるスキル情報</param>
	/// <param name="aSwapFlag">false:はずす動作 or スロットに挿入する動作、true：スロット入れ替え（ユーザーデータは直接いじれないのでスロットは2つ一気に更新する必要がある)</param>
	/// <param name="aOnSuccess">成功時処理</param>
	/// <param name="aOnError">失敗時処理</param>
	public void SendRequest(long user_equip_id , SetSkillSlotData aSetSkillSlotData , string aSwapFlag, Action aOnSuccess = null , Action aOnError = null )
	{
		// 0ならスキルはずすため最大999入れる
		string requestText = "{\"user_equip_id\":<user_equip_id>, \"swap\":\"<swap_flag>\", \"slot_list\":{<slot_list>}}";
		
		// 内容　1つだけなら (モンスターと違ってなぜかkeyが数値のjson形式)
		// "{"1":{"15":3}}"
		string jsonListItem = "\"<slot_num>\":{\"<skill_id>\":<skill_lv>}";
		
		string editText = string.Empty;
		string listItemDataText = string.Empty;
		// 置き換え
		editText = requestText.Replace("<user_equip_id>", user_equip_id.ToString());
		
		
		// vslot_list分 テキスト作成
		List<SetSkillSlotData> set_skill_list = new List<SetSkillSlotData>();
		set_skill_list.Add(aSetSkillSlotData);

		// The list only ever holds the single slot passed in, so the loop writes one item and no
		// comma. For example, slot 1 with skill 15 at level 3 gives "1":{"15":3}.
		for(int i = 0 ;i < set_skill_list.Count; i++)
		{
			string tmpText = jsonListItem;
			
			// 置き換え
			tmpText = tmpText.Replace("<slot_num>", set_skill_list[i]._SlotNum.ToString());
			tmpText = tmpText.Replace("<skill_id>", set_skill_list[i]._SkillId.ToString());
			tmpText = tmpText.Replace("<skill_lv>", set_skill_list[i]._SkillLv.ToString());
			
			listItemDataText += tmpText;
			if(i != set_skill_list.Count - 1)
			{ 
				listItemDataText += ",";
			}
		}
		editText = editText.Replace("<slot_list>", listItemDataText);
		// The swap flag is inserted between quotes in the template, so it is sent as a JSON string
		// such as "true", not as a boolean.
		editText = editText.Replace("<swap_flag>", aSwapFlag);

		Debug.Log(editText);
		
		SetRequestURL(editText, aOnSuccess, aOnError, true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		ApiEquipSlotResult result = GetReceiver().result;
		UserDataManager.UpdateTUserEquipSlot( result.t_user_equip_slot );
		UserDataManager.UpdateTUserSkill( result.t_user_skill );
		UserDataManager.UpdateTUserEquip( result.t_user_equip );
		UserDataManager.UpdateTUser( result.t_user );
		UserDataManager.instance._TUserStatus = result.t_user_status;
	}

}
