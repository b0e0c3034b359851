/*
 * Gives a quest record lookups for its area and that area's quests by area_id, plus single quests,
 * rewards and randomly drawn drop rank rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TUserQuest : BaseTUserQuest
{
	public IList<MQuest> Quests {
		get {
			// Queried again on every access; nothing is cached.
			return DatabaseHelper.GetQuestsByAreaId (area_id.ToString ());
		}
	}

	public MQuestArea Area {
		get {
			return DatabaseHelper.GetQuestAreaById (area_id.ToString ());
		}
	}
		
	public MQuest GetQuest (int area_id, int quest_id)
	{
		return DatabaseHelper.GetQuest (area_id, quest_id);
	}

	// 注意 ランダムに結果を返す
	public IDictionary GetQuestDropSkillRankRand(int battle_rank, int rank)
	{
		return DatabaseHelper.GetQuestDropSkillRankRand(battle_rank, rank);
	}

	public MQuestReward GetQuestReward(int quest_id, int no)
	{
		return DatabaseHelper.GetQuestReward(quest_id, no);
	}
}
