using System;
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The tutorial's guided soul steps after its fourth quest, run from the start as a user taps them: the skill set into
/// the hammer's empty slot, then that soul's composition, each saving its step, and the guide leading on to the draw.
/// </summary>
public class TutorialSkillJobTests : Host
{
	/// <summary>The user's record as the server keeps it (users.json), the one made by the start's runs.</summary>
	System.Text.Json.Nodes.JsonNode ServerUser() => StartProcess.Skipper(DataDir);

	[Fact]
	public void AfterTheFourthTutorialQuestTheGuideLeadsTheSoulSetThenItsCompositionSavingEachStep()
	{
		// Back from the tutorial's fourth quest: the training hammer worn (its passive slot empty), two of the soul it left, gold.
		StartProcess.Skipped(DataDir, skipper =>
		{
			if ((string)skipper["Name"] != "Skipper") return;
			skipper["Tutorial"] = 13;
			skipper["Skip"] = 0;
			skipper["Gold"] = 1000;
			var tables = skipper["Tables"].AsObject();
			tables["t_user_equip"][0]["position_id"] = 0;
			var hammer = tables["t_user_equip"][0].DeepClone();
			hammer["id"] = 99;
			hammer["position_id"] = 1;
			hammer["equip_type"] = 14;
			hammer["equip_id"] = 14200040;
			tables["t_user_equip"].AsArray().Add(hammer);
			foreach (string slot in new[] { "{\"user_equip_id\":99,\"no\":1,\"active_flag\":1,\"skill_id\":1002,\"lv\":1}", "{\"user_equip_id\":99,\"no\":2,\"active_flag\":2,\"skill_id\":0,\"lv\":0}" })
				tables["t_user_equip_slot"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse(slot));
			tables["t_user_skill"] = new System.Text.Json.Nodes.JsonArray(System.Text.Json.Nodes.JsonNode.Parse(
				"{\"user_id\":" + (long)skipper["Id"] + ",\"skill_id\":2100084,\"lv\":1,\"num\":2}"));
		});

		string[] screens = StartProcess.Run(DataDir, "tutorial-town-skill.txt").Split("[screen]");
		string Menu(string screen) => screen.Substring(screen.IndexOf("Panel_TownMenu"), 60);
		Assert.Contains("クエストでソウルを手に入れたな。\"", screens[1]);
		// The menu offers the skill drawer alone; the hammer's empty slot is the one slot taken, then the soul for it.
		Assert.Contains("btn_skill [tap]", Menu(screens[2]));
		Assert.DoesNotContain("btn_equip", Menu(screens[2]));
		Assert.Matches("parts_skill_icon_2\\s+btn_coll \\[tap\\]", screens[3]);
		Assert.Contains("lbl_basename \"空きスロット\"", screens[4]);
		Assert.Contains("lbl_skill_name \"Training Soul\"", screens[5]);
		Assert.Contains("dialog_body_skillset_confirm", screens[6]);
		// The set's end: the guide's line, the skill drawer alone again, now for the composition.
		Assert.Contains("セットできたな。次はソウルの合成だ。\"", screens[7]);
		Assert.Contains("btn_skill [tap]", Menu(screens[8]));
		// The slot's soul as the base, the held one as the material for the term's gold, one level up.
		Assert.Contains("lbl_basename \"Training Soul\"", screens[10]);
		Assert.Contains("lbl_gold_val \"100\"", screens[11]);
		Assert.Contains("Label_lvVal_Before \"1\"", screens[12]);
		Assert.Contains("Label_lvVal_After \"2\"", screens[12]);
		// The composition's end: the guide's lines towards the draw, and the menu holds the gacha button alone.
		Assert.Contains("仕上げに、ガチャで新しい装備を手に入れよう。\"", screens[13]);
		Assert.Contains("btn_gatya [tap]", Menu(screens[14]));
		Assert.DoesNotContain("btn_skill", Menu(screens[14]));

		// Each step's request moved the status on (13 → 14 → 15, TutorialStep.skillCompose): the soul set into the hammer's
		// slot and raised by the other for its gold.
		var user = ServerUser();
		Assert.Equal(15, (int)user["Tutorial"]);
		var slot = user["Tables"]["t_user_equip_slot"].AsArray().Single(s => (int)s["user_equip_id"] == 99 && (int)s["no"] == 2);
		Assert.Equal((2100084, 2), ((int)slot["skill_id"], (int)slot["lv"]));
		Assert.DoesNotContain(user["Tables"]["t_user_skill"].AsArray(), s => (int)s["skill_id"] == 2100084 && (int)s["num"] > 0);
		Assert.Equal(900, (int)user["Gold"]);
	}
}
