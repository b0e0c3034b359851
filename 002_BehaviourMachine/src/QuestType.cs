/// <summary>
/// Kind of quest area and quest: m_quest_area.type, m_quest.type and the quest active/opened
/// area_type hold these numbers (1 scenario quest, 2 daily, 4 event, 5 mission, 6 arena); the
/// quest kinds share them with TownNpcType.
/// </summary>
public enum QuestType
{
	normal = 1,			// シナリオクエスト
	weekly = 2,			// 曜日クエスト
	special = 3,		// 期間限定クエスト
	eventQuest = 4,		// 討伐イベント
	mission = 5,		// ミッション
	arena = 6,			// 闘技場
	ArenaBattle = arena,
	free,				// フリークエスト
	FREE_QUEST = free,
	panel_mission,		// パネルミッション
}
