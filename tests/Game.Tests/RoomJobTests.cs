using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The multiplayer rooms run from the start: the map's and the battle's Photon rooms of a quest departed from a locked town.</summary>
public class RoomJobTests : Host
{
	[Fact]
	public void AQuestFromALockedTownGoesIntoItsOwnMapRoomAndItsSymbolsBattleRoom()
	{
		string users = StartProcess.Skipped(DataDir, u => u["Dia"] = 11);
		File.AppendAllText(Path.Combine(DataDir, "playerprefs.txt"), "i\tDAYLY_NEWS\t" + DateTime.Now.ToString("yyyyMMdd") + "\n");
		string[] screens = StartProcess.Run(DataDir, "room-locked-quest.txt").Split("[screen] ");
		string Room(string screen) => Regex.Match(screen, "_UILabelRoomName \"Room : ([^\"]+)\"").Groups[1].Value;

		// The town is locked with the password the server gave; the user holds it on the server.
		string pass = Regex.Match(screens[1], "lbl_TownPass \"(\\d{4})\"").Groups[1].Value;
		Assert.NotEqual("", pass);
		var user = JsonNode.Parse(File.ReadAllText(users)).AsObject().Select(p => p.Value).Single(u => (int)u["Tutorial"] == 999 && (string)u["Uuid"] != "" && !((string)u["Uuid"]).StartsWith("seed:"));
		Assert.Equal(pass, (string)user["RoomPass"]);

		// The map of the quest shows the lock's password and is a Photon room of its own, with the user alone as master.
		Assert.StartsWith("BattleMapScene", screens[2]);
		Assert.Contains("townRockText \"" + pass + "\"", screens[2]);
		Assert.Contains("_UILabelMaster \"M : True\"", screens[2]);
		Assert.Contains("_UILabelRoomPlayerCount \"RoomPlayers : 1\"", screens[2]);
		Assert.NotEqual(Room(screens[1]), Room(screens[2]));

		// The symbol walked onto opens its battle in a room of its own, whose first client started it (/battle/start: the time
		// limit of its battle runs down, its one enemy to beat).
		Assert.StartsWith("BattleScene", screens[3]);
		Assert.Contains("_UILabelMaster \"M : True\"", screens[3]);
		Assert.Contains("_UILabelRoomPlayerCount \"RoomPlayers : 1\"", screens[3]);
		Assert.NotEqual(Room(screens[2]), Room(screens[3]));
		Assert.Matches("_Timer \"02:[0-5][0-9]\"", screens[3]);
		Assert.Contains("_ZanEnemyCount \"1\"", screens[3]);
	}
}
