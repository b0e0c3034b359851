/// <summary>
/// When a quest scenario starts: the boot numbers of m_quest_scenario (MQuestScenario.BOOT_ID),
/// passed as the int boot of DatabaseHelper.GetQuestScenarioPlay.
/// </summary>
public static class ScenarioFlag
{
	public const int QuestStart = (int)MQuestScenario.BOOT_ID.IN_AREAMAP;
	public const int QuestClear = (int)MQuestScenario.BOOT_ID.QUEST_CLEAR;
	public const int SpotQuestStart = (int)MQuestScenario.BOOT_ID.START_AREAMAP;
	public const int SymbolBattle = (int)MQuestScenario.BOOT_ID.SYMBOL_CLEAR;
	public const int MidBossEncount = (int)MQuestScenario.BOOT_ID.SYMBOL_ENCOUNT;
}
