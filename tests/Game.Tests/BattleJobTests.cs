using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The battle jobs run from the start, as their own processes, each on a user past the tutorial.</summary>
public class BattleJobTests : Host
{
	/// <summary>A user past the tutorial holding core stones (a symbol's battle is otherwise first offered in the shop) and 5000 gold.</summary>
	string PastTheTutorialWithCoreStones() => StartProcess.Skipped(DataDir, u => { u["Dia"] = 11; u["Gold"] = 5000; });

	static JsonObject Player(string users) =>
		JsonNode.Parse(File.ReadAllText(users)).AsObject().Select(p => p.Value.AsObject()).Single(u => ((string)u["Uuid"]).Contains('-'));

	[Fact]
	public void ASymbolsBattleComesUpFromItsBattleDataAndIsRetiredBackToTheTown()
	{
		string users = PastTheTutorialWithCoreStones();
		string log = StartProcess.Run(DataDir, "battle-retire.txt");
		// BattleScene is up: /battle/start's stage (its background from m_quest_map_battle_stage), the one enemy of its wave
		// still to beat, and the battle's time limit (180 s) running down.
		string battle = log.Substring(log.IndexOf("[screen] BattleScene"));
		Assert.Contains("_ZanEnemyCount \"1\"", battle);
		Assert.Matches("_Timer \"0[0-2]:[0-5][0-9]\"", battle);
		Assert.Contains("bg_forest_battle(Clone)", battle);
		// The player has entered the battle: the attack button is up and takes the finger.
		Assert.Contains("[input] press _mainAtkBtn", battle);
		// The menu's retire ends the battle and the quest: the town again, the quest no longer in progress, nothing paid.
		Assert.Contains("[screen] TownScene", battle);
		var user = Player(users);
		Assert.Equal(1, (int)user["BattleSymbol"]);
		Assert.Equal(0, (int)user["QuestArea"]);
		Assert.Equal(0, (int)user["BattleHistoryId"]);
		Assert.Equal(5000, (int)user["Gold"]);
		Assert.Equal(0, (int)user["Exp"]);
	}

	[Fact]
	public void TheEnemyBeatenByThePlayersAttacksClearsTheBattleWithItsRewardsAndTheGameGoesBackToTheMap()
	{
		string users = PastTheTutorialWithCoreStones();
		string log = StartProcess.Run(DataDir, "battle-win.txt");
		var screens = log.Split("[screen] ").Skip(1).ToArray();
		// The battle comes up with its one enemy (the jellyfish, 120 HP) to beat.
		Assert.StartsWith("BattleScene", screens[0]);
		Assert.Contains("_ZanEnemyCount \"1\"", screens[0]);
		// Walked to it by the pad and hit by the attack button's swings: no enemy left, the hits counted by the combo label,
		// and the battle's result shows what /battle/end gave for the clear (m_quest_map_battle 1: 40 exp, 100 gold).
		Assert.StartsWith("BattleScene", screens[1]);
		Assert.Contains("_ZanEnemyCount \"0\"", screens[1]);
		Assert.Matches("Combo\\s+Label \"[1-9]", screens[1]);
		Assert.Contains("goldValue \"100\"", screens[1]);
		Assert.Contains("expValue \"40\"", screens[1]);
		// The quest is not cleared by this symbol alone (its boss is still to beat): the result goes back to the map.
		Assert.Contains("_QuestActive.quest_clear = false", log);
		var user = Player(users);
		Assert.Equal(40, (int)user["Exp"]);
		Assert.Equal(5100, (int)user["Gold"]);
		Assert.Equal(1, (int)user["SymbolClears"]["1001:1"]);
		Assert.False((bool)user["QuestCleared"]);
		Assert.Equal(1, (int)user["QuestArea"]);
	}
}
