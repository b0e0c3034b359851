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
