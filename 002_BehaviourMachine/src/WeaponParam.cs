/*
 * Serializable holder of a main and sub weapon setup: equipment IDs, active skill IDs, ordered
 * passive skill ID lists, and a map from skill ID to level.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WeaponParam{
	public int				main_equip_id;					// 左装備
	public int				sub_equip_id;					// 右装備

	public int				main_active_skill_id;			// 左装備アクティブスキルID
	public int				sub_active_skill_id;			// 右装備アクティブスキルID

	public List<int>		main_passive_skill_ids = new List<int>();	// 左装備パッシブのスキルIDリスト（優先順）
	public List<int>		sub_passive_skill_ids  = new List<int>();	// 右装備パッシブのスキルIDリスト（優先順）

	public Dictionary<int, int> skill_lvs = new Dictionary<int, int>();	// スキルのレベル[スキルID, lv]
}
