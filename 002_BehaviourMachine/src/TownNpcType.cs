/// <summary>
/// What a town character opens: m_quest_counter.quest_type holds these numbers, the quest kinds
/// share theirs with the area type (QuestType), and the number is the NPC value of the town
/// scenario terms (TownScene.NpcSenarioCheck). Not TownNPCType, which is a counter row id.
/// </summary>
public enum TownNpcType
{
	none = 0,
	normal = 1,			// シナリオクエスト
	weekly = 2,			// 期間イベントクエスト
	special = 3,		// 夢幻の間
	eventQuest = 4,		// イベントクエスト
	mission = 5,		// ミッション
	arena = 6,			// 協力アリーナ
	townLock,			// タウンのカギ
	dojo,				// 道場
	gloria,				// グロリア
	ranking,			// ランキング
	panelMission,		// パネルミッション
	medalChange,		// メダル変換
}

/// <summary>
/// A town character by its m_quest_counter row id (the id matches the npcNNN prefab: npc001 the
/// scenario quests, npc002 the missions, npc003 the daily quests, npc007 the dojo, npc012 the
/// event quests); UserDataManager._ActiveTownNpcList lists the ones placed in town.
/// </summary>
public enum TownNPCType
{
	scenarioQuest = 1,
	missionQuest = 2,
	dailyQuest = 3,
	dojo = 7,
	eventQuest = 12,
}
