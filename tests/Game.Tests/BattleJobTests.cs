using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The battle jobs run from the start, as their own processes on one data folder.</summary>
public class BattleJobTests : Host
{
	/// <summary>A user past the tutorial (the skip sent to the game server of the data folder, as the device of the first start
	/// does) who holds the equipment of EquipmentJobTests and has read the day's news.</summary>
	void PastTheTutorialWithEquipment()
	{
		StartProcess.Run(DataDir, "quest-first-start.txt");
		string prefs = Path.Combine(DataDir, "playerprefs.txt");
		string uuid = File.ReadAllLines(prefs).Select(l => l.Split('\t')).First(f => f.Length == 3 && f[1] == "uuid_rel_0")[2];
		var server = new GameServer.Server(Path.Combine(DataDir, "server"));
		server.Start();
		try
		{
			using var client = new System.Net.Http.HttpClient();
			using var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, server.BaseUrl + "/tutorial/skip") { Content = new System.Net.Http.StringContent("{}") };
			request.Headers.Add("X-OBDEREL-UUID", uuid);
			Assert.DoesNotContain("error_code", client.Send(request).Content.ReadAsStringAsync().Result);
		}
		finally { server.Stop(); }
		File.AppendAllText(prefs, "i\tDAYLY_NEWS\t" + DateTime.Now.ToString("yyyyMMdd") + "\n");
		EquipmentJobTests.GiveHoldings(Path.Combine(DataDir, "server", "users.json"));
	}

	[Fact]
	public void ASymbolsBattleComesUpFromItsBattleDataAndIsRetiredBackToTheTown()
	{
		PastTheTutorialWithEquipment();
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
		var user = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "server", "users.json"))).AsObject().Select(p => p.Value).Single(u => (int)u["BattleSymbol"] == 1);
		Assert.Equal(0, (int)user["QuestArea"]);
		Assert.Equal(0, (int)user["BattleHistoryId"]);
		Assert.Equal(5000, (int)user["Gold"]);
		Assert.Equal(0, (int)user["Exp"]);
	}
}
