using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The set skill of the worn weapon used in a battle from its button, run from the start as its own process.</summary>
public class BattleSkillJobTests : Host
{
	[Fact]
	public void TheWornSwordsSetSkillFromItsButtonStartsHitsTheEnemyAndClearsTheBattle()
	{
		// A user past the tutorial with core stones, whose worn sword (user equip 1) has Slash at lv 2 in its active slot.
		StartProcess.Skipped(DataDir, u =>
		{
			if ((string)u["Name"] != "Skipper") return;
			u["Dia"] = 11;
			u["Gold"] = 5000;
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
}
