using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The battle jobs run from the start, as their own processes, each on a user past the tutorial.</summary>
public class BattleJobTests : Host
{
	/// <summary>A user past the tutorial holding core stones (a symbol's battle is otherwise first offered in the shop) and 5000 gold,
	/// with the test's own edit of the skipped user.</summary>
	string PastTheTutorialWithCoreStones(System.Action<JsonNode> edit = null) => StartProcess.Skipped(DataDir, u =>
	{
		u["Dia"] = 11;
		u["Gold"] = 5000;
		if ((string)u["Name"] == "Skipper") edit?.Invoke(u);
	});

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
		// Walked to it by the pad and hit by the attack button's swings: the first hit's damage over it (a text mesh), then no
		// enemy left, the hits counted by the combo label, and the battle's result shows what /battle/end gave for the clear
		// (m_quest_map_battle 1: 40 exp, 100 gold).
		Assert.Matches("damage_label\\(Clone\\) \"[1-9]\\d*\"", screens[1]);
		Assert.StartsWith("BattleScene", screens[2]);
		Assert.Contains("_ZanEnemyCount \"0\"", screens[2]);
		Assert.Matches("Combo\\s+Label \"[1-9]", screens[2]);
		Assert.Contains("goldValue \"100\"", screens[2]);
		Assert.Contains("expValue \"40\"", screens[2]);
		// The quest is not cleared by this symbol alone (its boss is still to beat): the result goes back to the map.
		Assert.Contains("_QuestActive.quest_clear = false", log);
		// The player's win walk (TO_WIN to the win state, whose child machine the walk's end tells FINISHED) runs to its end
		// (the facing and the win voice) without an exception.
		Assert.DoesNotContain("PlayerMoveWin", log);
		var user = Player(users);
		Assert.Equal(40, (int)user["Exp"]);
		Assert.Equal(5100, (int)user["Gold"]);
		Assert.Equal(1, (int)user["SymbolClears"]["1001:1"]);
		Assert.False((bool)user["QuestCleared"]);
		Assert.Equal(1, (int)user["QuestArea"]);
	}

	[Fact]
	public void TheEnemyWalksToThePlayerAndItsHitLowersThePlayersHpWhileThePlayersAttacksStillWin()
	{
		PastTheTutorialWithCoreStones();
		var screens = StartProcess.Run(DataDir, "battle-enemy-attack.txt").Split("[screen] ").Skip(1).ToArray();
		// The battle up: the player at full HP (750 from the user's params), the jellyfish still waiting out of sight.
		Assert.StartsWith("BattleScene", screens[0]);
		Assert.Contains("nowHpLabel \"750\"", screens[0]);
		// A few steps into its sight and standing: the enemy walked over and attacked, after its wait again; its hits lowered
		// the HP (BattleParam.GetDamage: its atk 20 below the player's def gives the least damage, 1 a hit, unless the
		// player's avoid makes one miss); the enemy is still there.
		Assert.Matches("nowHpLabel \"74[89]\"", screens[1]);
		Assert.Contains("_ZanEnemyCount \"1\"", screens[1]);
		// The enemy, now beside the player, beaten by the attack button: the battle cleared with its rewards.
		Assert.Contains("_ZanEnemyCount \"0\"", screens[2]);
		Assert.Contains("expValue \"40\"", screens[2]);
	}

	[Fact]
	public void TheWornSwordsSetSkillFromItsButtonStartsHitsTheEnemyAndClearsTheBattle()
	{
		// A user past the tutorial with core stones, whose worn sword (user equip 1) has Slash at lv 2 in its active slot.
		PastTheTutorialWithCoreStones(u =>
		{
			foreach (var slot in u["Tables"]["t_user_equip_slot"].AsArray().Select(s => s.AsObject()))
				if ((int)slot["user_equip_id"] == 1 && (int)slot["no"] == 1) slot["lv"] = 2;
		});
		string log = StartProcess.Run(DataDir, "battle-skill.txt");
		var screens = log.Split("[screen] ").Skip(1).ToArray();
		// The battle is up with its one enemy, the skill button of the skill's element (none: "06_Normal") shown.
		Assert.StartsWith("BattleScene", screens[0]);
		Assert.Contains("_ZanEnemyCount \"1\"", screens[0]);
		Assert.Contains("06_Normal [tap]", screens[0]);
		Assert.DoesNotContain("skillNameLabel", screens[0]);
		// The tap: the skill's effect machine ran SkillStart (the skill's name popped up once).
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(screens[1], "skillNameLabel \"Slash\""));
		// Its blow to every enemy beat the jellyfish (120 HP) with no swing of the attack button, and the battle's result
		// shows the clear's rewards.
		Assert.DoesNotContain("[input] press _mainAtkBtn", log);
		Assert.Contains("_ZanEnemyCount \"0\"", screens[2]);
		Assert.Contains("goldValue \"100\"", screens[3]);
		Assert.Contains("expValue \"40\"", screens[3]);
		Assert.DoesNotContain("couldnot load skill prefab", log);
		Assert.DoesNotContain("Nothing SkillNode", log);
	}

	/// <summary>The boss's battle of a quest resumed on its map, the player standing past the first symbol: the jelly king's
	/// skill (m_enemy_skill, HpRecover) runs through the skill manager the game adds for a wave enemy with a skill.</summary>
	[Fact]
	public void TheBossesSkillRunsThroughTheSkillManagerTheGameGivesIt()
	{
		PastTheTutorialWithCoreStones(u =>
		{
			(u["QuestArea"], u["QuestId"], u["QuestMap"], u["QuestMaps"]) = (1, 1, 1001, new JsonArray(1001));
			u["QuestStartAt"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			u["Tables"]["t_user_quest"] = JsonNode.Parse("[{\"user_id\":" + u["Id"] + ",\"area_id\":1,\"quest_id\":1,\"plays\":1,\"clears\":0,\"continues\":0,\"max_hits\":0,\"max_damaged\":0}]");
		});
		File.AppendAllText(Path.Combine(DataDir, "playerprefs.txt"), "s\tplayerPos\t6,0,0\n");
		string log = StartProcess.Run(DataDir, "battle-enemy-skill.txt");
		// The skill's effect showed its name (the battle message) as the enemy's name and the skill's, in one of the read-outs
		// over its interval; no manager of the start's left uninitialised.
		Assert.Matches("StageEffectController\\s+BattleMessage\\(Clone\\)\\s+label \"Jelly King : Jelly Heal\"", log.Substring(log.IndexOf("[screen] BattleScene")));
		Assert.DoesNotContain("not initialized.", log);
	}

	/// <summary>The first symbol's stage given an item box (a material of m_quest_map_battle_drop_box_rand) and coins on a combo's
	/// first hit (m_quest_map_battle_drop_combo_rand: 200 gold, two coins; a row of 100 gold ahead of it never drawn, its rate
	/// 0/1) by this folder's server (its master.local.sql).</summary>
	[Fact]
	public void TheBeatenEnemysCoinsAndItemBoxArePickedUpAndTheBattlesEndPaysThem()
	{
		string users = PastTheTutorialWithCoreStones();
		File.WriteAllText(Path.Combine(DataDir, "server", "master.local.sql"),
			"UPDATE m_quest_map_battle_stage SET drop_box_pattern = 1, combo_drop_pattern = 2 WHERE pattern = 1 AND no = 1;\n" +
			"INSERT INTO m_quest_map_battle_drop_combo_rand VALUES (2, 1, 1, 2, 0, 100, 0, 1, 1, 0, 0), (2, 1, 1, 2, 0, 200, 1, 1, 1, 0, 0);\nUPDATE m_version SET id = id + 1;");
		var screens = StartProcess.Run(DataDir, "battle-drops.txt").Split("[screen] ").Skip(1).ToArray();
		// The coins the first hit scattered are drawn in to the coin counter (a hundred a coin).
		Assert.Contains("coinCountLabel \"200\"", screens[0]);
		// The jellyfish's item box bounces, opens and flies to the player and on to the drop counter.
		Assert.Contains(screens.Take(3), s => s.Contains("dropCountLabel \"1\""));
		// The result: the battle's 100 gold and the coins' 200, and the box's material among the drops.
		Assert.Matches("parts_all_icon_0\\s+swt_icon\\s+material\\s+parts_material_icon[^\"]+lbl_bottom \"x1\"[^\"]+\"\"\\s+koukenPointValue \"\\d+\"\\s+goldValue \"300\"\\s+expValue \"40\"", screens[2]);
		Assert.StartsWith("BattleMapScene", screens[^1]);
		var user = Player(users);
		Assert.Equal(5300, (int)user["Gold"]);
		Assert.Equal(1, (int)user["Tables"]["t_user_material"].AsArray().Single(m => (int)m["material_id"] == 3)["num"]);
		Assert.Empty(user["BattleDrops"].AsArray());
	}
}
