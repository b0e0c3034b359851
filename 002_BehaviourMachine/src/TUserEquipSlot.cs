/*
 * Adds lookups for one equipment skill slot: its skill, the owning equipment found through
 * user_equip_id, and master rows for default, drop and gacha slot contents. Every property and
 * method queries again on each call, and nothing is cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TUserEquipSlot : BaseTUserEquipSlot
{
	// UI表示用
	public bool _Fixed;

	/// <summary>
	/// A fresh lookup on each access; a skill_id of 0 or less means no skill and gives null.
	/// </summary>
	public MSkill Skill {
		get {
			if (skill_id > 0) {
				return DatabaseHelper.GetMSkillById (skill_id.ToString ());
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// Resolved through user_equip_id on each access, so it reflects the current user data.
	/// </summary>
	public TUserEquip tUserEquip {
		get {
			return GetTUserEquip ();
		}
	}

	public TUserEquip GetTUserEquip ()
	{
		return UserDataManager.GetTUserEquipByTransactionId (user_equip_id);
	}

	public MEquipSlotDefault GetEquipSlotDefault (int equip_id, int no)
	{
		return DatabaseHelper.GetEquipSlotDefault (equip_id, no);
	}

	public MEquipSlotDrop GetEquipSlotDrop (int pattern, int no)
	{
		return DatabaseHelper.GetEquipSlotDrop (pattern, no);
	}

	public MEquipSlotDropCandidate GetEquipSlotDropCandidate (int pattern, int rand_pattern)
	{
		return DatabaseHelper.GetEquipSlotDropCandidate (pattern, rand_pattern);
	}

	// 注意 ランダムに結果を返す
	public IDictionary GetEquipSlotDropRand (int pattern, int drop_pattern)
	{
		return DatabaseHelper.GetEquipSlotDropRand (pattern, drop_pattern);
	}

	public MEquipSlotDropTerm GetEquipSlotDropTerm (int id, int coefficient)
	{
		return DatabaseHelper.GetEquipSlotDropTerm (id, coefficient);
	}

	public MEquipSlotGacha GetEquipSlotGacha (int pattern, int no)
	{
		return DatabaseHelper.GetEquipSlotGacha (pattern, no);
	}
		
	public MEquipSlotDropCandidate GetEquipSlotGachaCandidate (int pattern, int term_pattern)
	{
		return DatabaseHelper.GetEquipSlotGachaCandidate (pattern, term_pattern);
	}

	// 注意 ランダムに結果を返す
	public IDictionary GetEquipSlotGachaRand (int pattern, int drop_pattern)
	{
		return DatabaseHelper.GetEquipSlotGachaRand (pattern, drop_pattern);
	}
}
