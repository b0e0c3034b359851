using System;
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The tutorial run from the start as a user taps it: a new user's first half in one run (the name refusals, the three
/// tutorial battles in order, the login bonus, the three-years story, the first quest, the guided resolve and power-up);
/// each later guided step on a user put at its step; and a run stopped in the middle going on at its step on the next run.
/// </summary>
public class TutorialJobTests : Host
{
	/// <summary>The tutorial status of each reply that carries the user's row, in order, repeats dropped.</summary>
	static int[] Statuses(string log)
	{
		var statuses = new System.Collections.Generic.List<int>();
		foreach (Match m in Regex.Matches(log, "\"tutorial\":(\\d+)"))
		{
			int status = int.Parse(m.Groups[1].Value);
			if (statuses.Count == 0 || statuses[^1] != status) statuses.Add(status);
		}
		return statuses.ToArray();
	}

	static string LastLine(string log) => log.Split('\n').Last(l => l.StartsWith("[start] ran")).Trim();

	[Fact]
	public void ANewUsersTutorialRunsItsBattlesInOrderThroughTheLoginBonusAndTheStoryToTheTown()
	{
		string log = StartProcess.Run(DataDir, "tutorial-full.txt", 0, 600);
		string[] screens = log.Split("[screen]");
		// Character creation: a blank name and then a name holding a word of the moderation list, each refused with the game's dialog.
		Assert.Contains("lbl_body \"名前を入力して下さい\\n\\n\"", screens[1]);
		Assert.Contains("lbl_title \"使用できない文字が含まれています\"", screens[2]);
		// Each battle's end sends the next resume point (the game logs replies of up to 1000 characters: not character
		// creation's nor the story's end, which carry the equipment); the story's end three years on (5) leads to the town.
		Assert.Equal(new[] { 2, 3, 4 }, Statuses(log).Take(3));
		Assert.Contains("Tutee、訓練を始める。", log);
		Assert.Contains("二戦目だ。気を抜くな。", log);
		Assert.Contains("最後の戦いだ。", log);
		// Each battle's last line comes only once its enemies are all beaten (by the attack button).
		Assert.Contains("よくやった。次へ進もう。", log);
		Assert.Contains("見事だ。", log);
		Assert.Contains("訓練はここまでだ。", log);
		Assert.Contains("それから三年の月日が流れた", log);
		// The town's first visit plays the guide's scenario for the status the story left (afterThreeYears).
		Assert.Contains("ここがウォーヘッドの拠点だ。", log);

		// The tutorial's first quest: its departure, its two battles won, its result with the first clear's training sword;
		// /tutorial/quest/end moved the status on (5 → 6).
		Assert.Matches("dialog_body_departure\\s+lbl_AreaName \"Green Forest\"\\s+lbl_QuestName \"Into the forest\"", log);
		Assert.Matches("Panel_First_ClearFlame_Root\\s+parts_all_icon_1[^\"]+lbl_bottom \"x1000\"[^\"]+lbl_bottom \"\"\\s+parts_all_icon_2\\s+swt_icon\\s+equip", log);
		Assert.Contains(6, Statuses(log));

		// Back in the town, the guided resolve and power-up (the last six screens).
		string[] town = screens[^6..];
		string Menu(string screen) => screen.Substring(screen.IndexOf("Panel_TownMenu"), 60);
		Assert.Contains("クエストで手に入れた訓練用の剣を分解してみよう。\"", town[0]);
		// The menu offers the equip drawer alone; the resolution took the sword and the guide goes on to the power-up.
		Assert.Contains("btn_equip [tap]", Menu(town[1]));
		Assert.DoesNotContain("btn_gatya", Menu(town[1]));
		Assert.Contains("分解で素材が手に入った。次は強化だ。\"", town[2]);
		// The power-up's end: the guide's line, then the guidance towards the next quest (a dialog, the drawer still alone).
		Assert.Contains("強化できたな。次のクエストへ向かおう。\"", town[4]);
		Assert.Contains("クエスト受付から次のクエストに出発しよう。", town[5]);
		Assert.DoesNotContain("btn_gatya", Menu(town[5]));
		Assert.Matches("scene TownScene; user \\d+, tutorial 8$", LastLine(log));

		// The quest's sword resolved into its material, which the worn sword took as exp for some of the gold the quest
		// gave (1900 held after it): the two materials the quest gave are left.
		var user = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(DataDir, "server", "users.json")))
			.AsObject().Select(p => p.Value).Single(u => (string)u["Name"] == "Tutee");
		Assert.Equal(8, (int)user["Tutorial"]);
		var equips = user["Tables"]["t_user_equip"].AsArray();
		Assert.DoesNotContain(11100010, equips.Select(e => (int)e["equip_id"]));
		Assert.True((int)equips.Single(e => (int)e["position_id"] == 1)["exp"] > 0);
		Assert.Equal(2, (int)user["Tables"]["t_user_material"].AsArray().Single(m => (int)m["material_id"] == 1)["num"]);
		Assert.InRange((int)user["Gold"], 1, 1899);
	}

	/// <summary>The user's record as the server keeps it (users.json), the one made by the start's runs.</summary>
	System.Text.Json.Nodes.JsonNode ServerUser() => StartProcess.Skipper(DataDir);

	[Fact]
	public void AUserWhoSkipsWearsTheStartingEquipmentInTheTownAndReachesTheQuestDeparture()
	{
		StartProcess.Skipped(DataDir);
		// Character creation (/tutorial/start) gave m_user_init's set, each piece worn in its place.
		var worn = ServerUser()["Tables"]["t_user_equip"].AsArray().Select(e => ((int)e["position_id"], (int)e["equip_id"])).ToArray();
		Assert.Equal(new[] { (1, 11000001), (2, 14000001), (3, 21000001), (4, 31000001) }, worn);

		// The next run: the town's player is dressed in it (no failure in CallOnInit), and the quest guide leads to a departure.
		string log = StartProcess.Run(DataDir, "tutorial-skip-quest.txt");
		Assert.DoesNotContain("CallOnInit", log);
		Assert.DoesNotContain("no data : MEquipHair", log);
		Assert.Matches("dialog_body_departure\\s+lbl_AreaName \"Green Forest\"\\s+lbl_QuestName \"Into the forest\"", log);
	}

	[Fact]
	public void AUserAtTheTutorialsDrawGetsItsEquipAndTheTutorialEndsWithTheEntranceDialog()
	{
		// The user stands at the tutorial's draw (TutorialStep.skillCompose).
		StartProcess.Skipped(DataDir, skipper =>
		{
			if ((string)skipper["Name"] != "Skipper") return;
			skipper["Tutorial"] = 15;
			skipper["Skip"] = 0;
		});

		string log = StartProcess.Run(DataDir, "tutorial-gacha.txt");
		string[] screens = log.Split("[screen]");
		// The guide's last lines, then the town's menu holds the gacha button alone.
		Assert.Contains("仕上げに、ガチャで新しい装備を手に入れよう。\"", screens[1]);
		string menu = screens[2].Substring(screens[2].IndexOf("Panel_TownMenu"), 120);
		Assert.Contains("btn_gatya [tap]", menu);
		Assert.DoesNotContain("btn_equip", menu);
		// The first gacha's tab (m_gacha tab 0), its price asked in core stones, the equip drawn.
		Assert.Contains("lbl_GacyaTitle_txt \"First Gacha\"", screens[3]);
		Assert.Contains("lbl_message \"解析ストーンを5個使用します。\"", screens[4]);
		Assert.Contains("lbl_name \"Silver Sword\"", screens[5]);
		// The tutorial's end: the entrance dialog, the welcome message, the whole menu.
		Assert.Contains("lbl_title \"ウォーヘッド入団試験が始まります\"", screens[6]);
		Assert.Contains("lbl_title \"ようこそウォーヘッドへ\"", screens[7]);
		Assert.Contains("btn_equip [tap]", screens[8]);
		Assert.DoesNotContain("dialogs:", screens[8]);

		var user = ServerUser();
		Assert.Equal(16, (int)user["Tutorial"]);
		Assert.Contains(11000002, user["Tables"]["t_user_equip"].AsArray().Select(e => (int)e["equip_id"]));
	}

	[Fact]
	public void AfterTheSecondTutorialQuestTheGuideLeadsTheEquipChangeToTheHammerSavingTheStep()
	{
		// Back from the tutorial's second quest (resumed on a new run): the hammer it left, with its slots, held.
		StartProcess.Skipped(DataDir, skipper =>
		{
			if ((string)skipper["Name"] != "Skipper") return;
			skipper["Tutorial"] = 9;
			skipper["Skip"] = 0;
			var hammer = skipper["Tables"]["t_user_equip"][0].DeepClone();
			hammer["id"] = 99;
			hammer["position_id"] = 0;
			hammer["equip_type"] = 14;
			hammer["equip_id"] = 14200040;
			skipper["Tables"]["t_user_equip"].AsArray().Add(hammer);
			var slots = skipper["Tables"]["t_user_equip_slot"].AsArray();
			foreach (var slot in slots.Where(s => (int)s["user_equip_id"] == 2).ToArray())
			{
				var copy = slot.DeepClone();
				copy["user_equip_id"] = 99;
				slots.Add(copy);
			}
		});

		string log = StartProcess.Run(DataDir, "tutorial-town-switch.txt");
		string[] screens = log.Split("[screen]");
		string Menu(string screen) => screen.Substring(screen.IndexOf("Panel_TownMenu"), 60);
		Assert.Contains("クエストでハンマーを手に入れたな。\"", screens[1]);
		// The town's own player stands in its offline room (its name label), and the menu offers the equip drawer alone.
		Assert.Contains("lbl_txt \"\\nSkipper\"", screens[2]);
		Assert.Contains("btn_equip [tap]", Menu(screens[2]));
		Assert.DoesNotContain("btn_gatya", Menu(screens[2]));
		Assert.DoesNotContain("CallOnInitChangeDress", log);
		// The change's end: the guide's line, then the guidance towards the next quest.
		Assert.Contains("装備を替えたな。次のクエストへ向かおう。\"", screens[3]);
		Assert.Contains("クエスト受付から次のクエストに出発しよう。", screens[4]);

		// The change moved the status on (9 → 10, TutorialStep.switchEquip): the hammer is worn as the main weapon.
		var user = ServerUser();
		Assert.Equal(10, (int)user["Tutorial"]);
		var equips = user["Tables"]["t_user_equip"].AsArray();
		Assert.Equal(14200040, (int)equips.Single(e => (int)e["position_id"] == 1)["equip_id"]);
		Assert.Equal(0, (int)equips.Single(e => (int)e["equip_id"] == 11000001)["position_id"]);
	}

	[Fact]
	public void AfterTheThirdTutorialQuestTheGuideLeadsTheSwordsEvolutionSavingTheStep()
	{
		// Back from the tutorial's third quest: a spare sword at its max level, the evolution's material and gold held.
		StartProcess.Skipped(DataDir, skipper =>
		{
			if ((string)skipper["Name"] != "Skipper") return;
			skipper["Tutorial"] = 11;
			skipper["Skip"] = 0;
			skipper["Gold"] = 1000;
			var sword = skipper["Tables"]["t_user_equip"][0].DeepClone();
			sword["id"] = 99;
			sword["position_id"] = 0;
			sword["exp"] = 200;
			skipper["Tables"]["t_user_equip"].AsArray().Add(sword);
			skipper["Tables"]["t_user_material"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse(
				"{\"id\":98,\"user_id\":" + (long)skipper["Id"] + ",\"material_id\":3,\"num\":2,\"created_at\":\"\",\"updated_at\":\"\"}"));
		});

		string[] screens = StartProcess.Run(DataDir, "tutorial-town-evolve.txt").Split("[screen]");
		string Menu(string screen) => screen.Substring(screen.IndexOf("Panel_TownMenu"), 60);
		Assert.Contains("剣が最大レベルまで育ったな。\"", screens[1]);
		Assert.Contains("btn_equip [tap]", Menu(screens[2]));
		Assert.DoesNotContain("btn_gatya", Menu(screens[2]));
		// The evolution's end: the guide's line, then the guidance towards the next quest.
		Assert.Contains("進化できたな。次のクエストへ向かおう。\"", screens[4]);
		Assert.Contains("クエスト受付から次のクエストに出発しよう。", screens[5]);

		// The evolution moved the status on (11 → 12, TutorialStep.equipEvolve): the spare sword is the silver one, its
		// material and gold spent.
		var user = ServerUser();
		Assert.Equal(12, (int)user["Tutorial"]);
		Assert.Equal(11000002, (int)user["Tables"]["t_user_equip"].AsArray().Single(e => (int)e["id"] == 99)["equip_id"]);
		Assert.Empty(user["Tables"]["t_user_material"].AsArray());
		Assert.True((int)user["Gold"] < 1000);
	}

	[Fact]
	public void ARunStoppedAfterTheFirstBattleGoesOnAtTheSecondOnTheNextRun()
	{
		string first = StartProcess.Run(DataDir, "tutorial-stop.txt");
		Assert.EndsWith("tutorial 2", LastLine(first));

		// The server's status 2 gives step 3 (LoadTutorialStepFromStatus): the second battle, not the first again.
		string next = StartProcess.Run(DataDir, "tutorial-resume.txt");
		Assert.DoesNotContain("訓練を始める。", next);
		Assert.Contains("二戦目だ。気を抜くな。", next);
		Assert.Contains("最後の戦いだ。", next);
		Assert.EndsWith("tutorial 3", LastLine(next));
	}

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

/// <summary>The server's tutorial status as the tutorial's requests move it, through the game's own Api classes.</summary>
public class TutorialStatusRulesTests : ServerHost
{
	static bool Send(Action<Action, Action> send)
	{
		bool done = false, failed = false;
		send(() => done = true, () => failed = true);
		RunUntilReal(() => done || failed);
		Settle();
		return done;
	}

	[Fact]
	public void ResumePointsOnlyMoveTheStatusOnAndTheStoryEndsOnlyAfterTheBattles()
	{
		// Before the battles are over the three-years story is refused (the client then stores step 10 all the same).
		var early = new ApiTutorialThreeYears();
		Assert.False(Send((ok, ng) => early.SendRequest(ok, ng)));
		Assert.Equal(1040102, early.GetErrorCode());

		Assert.True(Send((ok, ng) => new ApiTutorialResume().SendRequest(3, ok, ng)));
		Assert.Equal(3, UserDataManagerBase.t_user.tutorial);
		// A point behind the status (a battle replayed after a restart) leaves it where it is.
		Assert.True(Send((ok, ng) => new ApiTutorialResume().SendRequest(2, ok, ng)));
		Assert.Equal(3, UserDataManagerBase.t_user.tutorial);

		Assert.True(Send((ok, ng) => new ApiTutorialResume().SendRequest(4, ok, ng)));
		Assert.True(Send((ok, ng) => new ApiTutorialThreeYears().SendRequest(ok, ng)));
		Assert.Equal(TutorialStep.afterThreeYears, TutorialManager.GetTutorialStep());
		Assert.True(UserDataManagerBase.t_user.isTutorialUser);
	}

	[Fact]
	public void AMadeCharacterWearsTheStartingSetOnceAndTheTutorialsDrawWaitsForItsStep()
	{
		// Character creation (/tutorial/start) dresses the character in m_user_init's set, each piece in its place.
		Assert.True(Send((ok, ng) => new ApiCharacterImageChange().SendRequest("Rin", 2, 1, 1, 1, ok, ng)));
		int[] Worn() => UserDataManagerBase.t_user_equip.OrderBy(e => e.position_id).Select(e => e.position_id * 100000000 + e.equip_id).ToArray();
		Assert.Equal(new[] { 111000001, 214000001, 321000001, 431000001 }, Worn());
		// Remade on a device the game was on before (reset_flag): the same set, not a second one.
		TutorialManager.RaiseTutorialReactiveFlag();
		Assert.True(Send((ok, ng) => new ApiCharacterImageChange().SendRequest("Rin", 1, 2, 1, 1, ok, ng)));
		Assert.Equal(new[] { 111000001, 214000001, 321000001, 431000001 }, Worn());

		// The tutorial's draw (/tutorial/epilogue) before its step is refused, and nothing is drawn.
		var draw = new ApiGachaLot();
		Assert.False(Send((ok, ng) => draw.SendRequest(5, 7, 1, false, ok, ng)));
		Assert.Equal(1040102, draw.GetErrorCode());
		Assert.Equal(4, UserDataManagerBase.t_user_equip.Length);
	}

	/// <summary>A battle of the map begun and won (the tutorial user's /tutorial/battle/start and /tutorial/battle/end).</summary>
	static void WinBattle(int map, int symbol)
	{
		string json = null;
		GameApiManager.instance.BattleStartApi(map, symbol, res => json = res, res => json = "");
		RunUntilReal(() => json != null);
		Settle();
		int history = LitJson.JsonMapper.ToObject<ApiBattleStartReceiver>(json).result.t_user_quest_battle_history_id;
		Assert.True(Send((ok, ng) => new ApiBattleEnd().SendRequest(false, history, 1, 3, 5, 0, 100, 100, 40,
			new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>(), new System.Collections.Generic.Dictionary<int, int>(),
			new[] { UserDataManagerBase.t_user.id }, false, 0, new System.Collections.Generic.Dictionary<string, int>(), ok, ng)));
	}

	[Fact]
	public void TheTownsFirstTutorialQuestLeadsToTheFirstGuidedStepOnlyOnceCleared()
	{
		Assert.True(Send((ok, ng) => new ApiTutorialResume().SendRequest(4, ok, ng)));
		Assert.True(Send((ok, ng) => new ApiTutorialThreeYears().SendRequest(ok, ng)));

		// The tutorial paths answer as the quest's own: start, the quest's map and its battles (the jellyfish, then their boss).
		Assert.True(Send((ok, ng) => new ApiQuestStart().SendRequest(1, 1, ok, ng)));
		Assert.True(Send((ok, ng) => new ApiMapStart().SendRequest(1001, ok, ng)));
		WinBattle(1001, 1);
		// Its end before the boss is down is refused, and the step stays.
		Assert.False(Send((ok, ng) => new ApiQuestEnd().SendRequest(1, 1, ok, ng)));
		Assert.Equal(TutorialStep.afterThreeYears, TutorialManager.GetTutorialStep());

		WinBattle(1001, 2);
		Assert.True(Send((ok, ng) => new ApiQuestEnd().SendRequest(1, 1, ok, ng)));
		// The town's guide now leads to the equipment's resolution (TutorialTownUIManager: tutorial_town_resolve).
		Assert.Equal(TutorialStep.afterQuest1, TutorialManager.GetTutorialStep());
		Assert.True(UserDataManagerBase.t_user.isTutorialUser);
	}

	[Fact]
	public void ATutorialUsersQuestSelectOpensTheTutorialQuestsByStepFromTheBundledData()
	{
		Resources.Root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		int[] Open(TutorialStep step)
		{
			TutorialManager.SetTutorialStep((int)step);
			bool done = false;
			new ApiQuestInfo().SendRequest((int)QuestType.normal, 0, () => done = true);
			Assert.True(done);
			return UserDataManager.instance._QuestOpened.area_list.areas.SelectMany(a => a.area).Select(a => a.data.quest_id).ToArray();
		}
		Assert.Equal(new[] { 1 }, Open(TutorialStep.afterThreeYears));
		Assert.Equal(new[] { 1, 2 }, Open(TutorialStep.afterQuest2));
	}
}
