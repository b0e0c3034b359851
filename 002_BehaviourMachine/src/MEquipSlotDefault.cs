/*
 * Links a default slot row to its equipment and skill through DatabaseHelper lookups by id string,
 * and classifies the skill by the first digit of skill_id.
 */
using System;

//====================================================================================================
/*!
	@file	MEquipSlotDefault.cs
	@brief	マスタデータ_装備デフォルトデータ(運営側がデフォルトキャラを変えた場合にこのマスタを更新してあげる)
	@note
					m_equip_slot_default
*/
//====================================================================================================
[System.Serializable]
public class MEquipSlotDefault : BaseMEquipSlotDefault
{
	public MEquip GetMEquip()
	{
		return DatabaseHelper.GetMEquipById( equip_id.ToString() );
	}
	
	public MSkill GetMSkill()
	{
		return DatabaseHelper.GetMSkillById( skill_id.ToString() );
	}

	// 装備スロットにセットされたスキルがシークレットスキルかどうかを判定する
	public bool IsHiddenSkill() {
		string lCheckStr = this.skill_id.ToString();
		// Skill ids starting with 3 or 4, such as 3001 or 41, count as hidden; 1234 or 0 do not.
		string lHeadChar = lCheckStr.Substring (0, 1);

		if (lHeadChar == "3")
		{
			return true;	// is hidden skill
		} 
		if (lHeadChar == "4")
		{
			return true;	// is hidden skill
		}
		return false;	// not hidden skill
	}
}
