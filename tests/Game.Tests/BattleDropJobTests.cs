using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>A battle's drops run from the start, as its own process, on a user past the tutorial.</summary>
public class BattleDropJobTests : Host
{
	/// <summary>The first symbol's stage given an item box (a material of m_quest_map_battle_drop_box_rand) and coins on a combo's
	/// first hit (m_quest_map_battle_drop_combo_rand: 200 gold, two coins) by this folder's server (its master.local.sql).</summary>
	[Fact]
	public void TheBeatenEnemysCoinsAndItemBoxArePickedUpAndTheBattlesEndPaysThem()
	{
		string users = StartProcess.Skipped(DataDir, u => { u["Dia"] = 11; u["Gold"] = 5000; });
		File.WriteAllText(Path.Combine(DataDir, "server", "master.local.sql"),
			"UPDATE m_quest_map_battle_stage SET drop_box_pattern = 1, combo_drop_pattern = 1 WHERE pattern = 1 AND no = 1;\nUPDATE m_version SET id = id + 1;");
		var screens = StartProcess.Run(DataDir, "battle-drops.txt").Split("[screen] ").Skip(1).ToArray();
		// The coins the first hit scattered are drawn in to the coin counter (a hundred a coin).
		Assert.Contains("coinCountLabel \"200\"", screens[0]);
		// The jellyfish's item box bounces, opens and flies to the player and on to the drop counter.
		Assert.Contains(screens.Take(3), s => s.Contains("dropCountLabel \"1\""));
		// The result: the battle's 100 gold and the coins' 200, and the box's material among the drops.
		Assert.Matches("parts_all_icon_0\\s+swt_icon\\s+material\\s+parts_material_icon[^\"]+lbl_bottom \"x1\"[^\"]+\"\"\\s+koukenPointValue \"\\d+\"\\s+goldValue \"300\"\\s+expValue \"40\"", screens[2]);
		Assert.StartsWith("BattleMapScene", screens[^1]);
		var user = JsonNode.Parse(File.ReadAllText(users)).AsObject().Select(p => p.Value.AsObject()).Single(u => ((string)u["Uuid"]).Contains('-'));
		Assert.Equal(5300, (int)user["Gold"]);
		Assert.Equal(1, (int)user["Tables"]["t_user_material"].AsArray().Single(m => (int)m["material_id"] == 3)["num"]);
		Assert.Empty(user["BattleDrops"].AsArray());
	}
}
