// The host's part for battles: what BattleScene holds (the quest camera, the singletons its scripts reach, the
// scene's root controller BattleStage).
public static partial class Boot
{
	static partial void RegisterBattle()
	{
		Scene("BattleScene", () => { QuestCamera(); QuestSceneCommon(); Root<BattleStage>(); });
	}
}
