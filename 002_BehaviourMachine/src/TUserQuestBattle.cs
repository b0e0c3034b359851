/*
 * Gives a quest battle record its raw map battle row and randomly drawn drop and battle rows from
 * the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TUserQuestBattle : BaseTUserQuestBattle
{
	public IDictionary Battle {
		get {
			// Returns the untyped row of m_quest_map_battle for battle_id and queries it on every
			// access.
			return DatabaseHelper.SelectById ("m_quest_map_battle", this.battle_id.ToString ());
		}
	}

	// 注意 ランダムに結果を返す
	public IDictionary GetQuestMapBattleDropBoxRand (int pattern, int no)
	{
		return DatabaseHelper.GetQuestMapBattleDropBoxRand (pattern, no);
	}

	// 注意 ランダムに結果を返す
	public IDictionary GetQuestMapBattleDropComboRand (int segment, int no)
	{
		return DatabaseHelper.GetQuestMapBattleDropComboRand (segment, no);
	}

	// 注意 ランダムに結果を返す
	public IDictionary GetQuestMapBattleRand (int pattern, int battle_id)
	{
		return DatabaseHelper.GetQuestMapBattleRand (pattern, battle_id);
	}
}
