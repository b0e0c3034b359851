using System;
using UnityEngine;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The tutorial run from the start as a user taps it: a new user's whole tutorial in one run (the name refusals, the three
/// tutorial battles in order, the login bonus, the three-years story, the four tutorial quests and the town's guided steps
/// after each, the draw); a user who skips it; and a run stopped in the middle going on at its step on the next run.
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
	public void ANewUsersWholeTutorialRunsItsBattlesQuestsAndGuidedStepsInOrderToTheTown()
	{
		string log = StartProcess.Run(DataDir, "tutorial-full.txt", 0, 1500);
		string[] screens = log.Split("[screen]");
		// Character creation: a blank name and then a name holding a word of the moderation list, each refused with the game's dialog.
		Assert.Contains("lbl_body \"名前を入力して下さい\\n\\n\"", screens[1]);
		Assert.Contains("lbl_title \"使用できない文字が含まれています\"", screens[2]);
		// Each text in the order the run shows it; the town's menu on the screen after a guide's line.
		int at = 0;
		void Next(string text)
		{
			int found = log.IndexOf(text, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "not shown after " + at + ": " + text);
			at = found + text.Length;
		}
		// A guide's line, then the town's menu on the next screen offering the step's button and not the hidden one.
		void Guided(string guide, string offered, string hidden = null)
		{
			Next(guide);
			string screen = screens.SkipWhile(s => !s.Contains(guide)).Skip(1).First();
			string menu = screen.Substring(screen.IndexOf("Panel_TownMenu"), 60);
			Assert.Contains(offered + " [tap]", menu);
			if (hidden != null) Assert.DoesNotContain(hidden, menu);
		}

		// The three battles, each one's last line only once its enemies are all beaten (by the attack button); the story's end
		// three years on; the town's first visit plays the guide's scenario for the status the story left (afterThreeYears).
		foreach (string text in new[] { "Tutee、訓練を始める。", "よくやった。次へ進もう。", "二戦目だ。気を抜くな。", "見事だ。", "最後の戦いだ。",
			"訓練はここまでだ。", "それから三年の月日が流れた", "ここがウォーヘッドの拠点だ。" }) Next(text);
		// The first quest: its departure, its two battles won, its result with the first clear's training sword.
		Assert.Matches("dialog_body_departure\\s+lbl_AreaName \"Green Forest\"\\s+lbl_QuestName \"Into the forest\"", log);
		Assert.Matches("Panel_First_ClearFlame_Root\\s+parts_all_icon_1[^\"]+lbl_bottom \"x1000\"[^\"]+lbl_bottom \"\"\\s+parts_all_icon_2\\s+swt_icon\\s+equip", log);
		// The guided resolve (the menu offers the equip drawer alone) and power-up, then the guidance towards the next quest.
		Guided("クエストで手に入れた訓練用の剣を分解してみよう。\"", "btn_equip", "btn_gatya");
		Next("分解で素材が手に入った。次は強化だ。\"");
		Next("強化できたな。次のクエストへ向かおう。\"");
		Next("クエスト受付から次のクエストに出発しよう。");
		// Quest 2, its battles won, its first clear leaving the training hammer; the guided change to it.
		Next("lbl_QuestName \"Deeper in the forest\"");
		Next("Label_QuestName \"Deeper in the forest\"");
		Next("texture=14200040_256");
		Guided("クエストでハンマーを手に入れたな。\"", "btn_equip");
		Next("装備を替えたな。次のクエストへ向かおう。\"");
		// Quest 3: a sword at its max level and the evolution's ore; the guided evolution.
		Next("lbl_QuestName \"Forest training\"");
		Next("texture=11000001_256");
		Guided("剣が最大レベルまで育ったな。\"", "btn_equip");
		Next("進化できたな。次のクエストへ向かおう。\"");
		// Quest 4: its first clear's souls shown by their skill icon; the guided soul set into the hammer's empty slot and its
		// composition, one level up.
		Next("lbl_QuestName \"Forest trial\"");
		Assert.Matches("Panel_First_ClearFlame_Root\\s+parts_all_icon_1\\s+swt_icon\\s+skill\\s+parts_skill_icon[^\"]+lbl_lv \"LV 1\"\\s+lbl_bottom \"x2\"", log);
		Guided("クエストでソウルを手に入れたな。\"", "btn_skill", "btn_equip");
		foreach (string text in new[] { "lbl_basename \"空きスロット\"", "lbl_skill_name \"Training Soul\"", "dialog_body_skillset_confirm",
			"セットできたな。次はソウルの合成だ。\"", "lbl_basename \"Training Soul\"", "lbl_gold_val \"100\"", "Label_lvVal_After \"2\"" }) Next(text);
		// The draw paid in core stones, its equip, the entrance dialog, the welcome message and the whole menu.
		Guided("仕上げに、ガチャで新しい装備を手に入れよう。\"", "btn_gatya", "btn_equip");
		foreach (string text in new[] { "lbl_GacyaTitle_txt \"First Gacha\"", "lbl_message \"解析ストーンを5個使用します。\"", "lbl_name \"Silver Sword\"",
			"lbl_title \"ウォーヘッド入団試験が始まります\"", "lbl_title \"ようこそウォーヘッドへ\"" }) Next(text);
		Assert.Contains("btn_equip [tap]", screens[^1]);
		Assert.DoesNotContain("dialogs:", screens[^1]);
		Assert.Matches("scene TownScene; user \\d+, tutorial 16$", LastLine(log));
		// Every call to the player's view (a quest result's level-up effect among them) found its receiver.
		Assert.DoesNotContain("has no method", log);
		// The quest plates' and results' reward icons (a soul's among them), the first clear's new-equip mark and the win walk
		// are filled without an exception.
		foreach (string place in new[] { "parts_quest.cs:", "parts_all_icon.cs:", "FirstClearEffect.cs:", "PlayerMoveWin" }) Assert.DoesNotContain(place, log);

		// Each battle's end, each quest's end and each guided step's request moved the status on, never back (the game logs
		// replies of up to 1000 characters: not character creation's nor the story's end, which carry the equipment).
		int[] statuses = Statuses(log);
		Assert.Equal(new[] { 2, 3, 4 }, statuses.Take(3));
		Assert.Equal(statuses.OrderBy(s => s), statuses);
		var user = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(DataDir, "server", "users.json")))
			.AsObject().Select(p => p.Value).Single(u => (string)u["Name"] == "Tutee");
		// The draw's reply showed the last step (16) to the town; the server's user is past the tutorial.
		Assert.Equal(999, (int)user["Tutorial"]);
		var equips = user["Tables"]["t_user_equip"].AsArray();
		// The quest's training sword resolved into its material, which the worn sword took as exp; two of it are left.
		Assert.DoesNotContain(11100010, equips.Select(e => (int)e["equip_id"]));
		Assert.True((int)equips.Single(e => (int)e["equip_id"] == 11000001)["exp"] > 0);
		var materials = user["Tables"]["t_user_material"].AsArray();
		Assert.Equal(2, (int)materials.Single(m => (int)m["material_id"] == 1)["num"]);
		// The hammer worn with the composed soul in its slot, the third quest's sword evolved (and the draw's), its ore and the
		// souls spent.
		var hammer = equips.Single(e => (int)e["equip_id"] == 14200040);
		Assert.Equal(1, (int)hammer["position_id"]);
		var slot = user["Tables"]["t_user_equip_slot"].AsArray().Single(s => (long)s["user_equip_id"] == (long)hammer["id"] && (int)s["no"] == 2);
		Assert.Equal((2100084, 2), ((int)slot["skill_id"], (int)slot["lv"]));
		Assert.Equal(2, equips.Count(e => (int)e["equip_id"] == 11000002));
		Assert.DoesNotContain(materials, m => (int)m["material_id"] == 3 && (int)m["num"] > 0);
		Assert.DoesNotContain(user["Tables"]["t_user_skill"].AsArray(), s => (int)s["skill_id"] == 2100084 && (int)s["num"] > 0);

		// The next start goes from the title to the town as a user past the tutorial: the day's login bonus was had, no
		// three-years story, no entrance dialog; the whole menu in the town's room.
		string next = StartProcess.Run(DataDir, "tutorial-next-run.txt");
		Assert.DoesNotContain("LoginBonusScene", next);
		string town = next.Substring(next.LastIndexOf("[screen] "));
		Assert.StartsWith("[screen] TownScene", town);
		Assert.Contains("btn_equip [tap]", town);
		Assert.Contains("_UILabelRoomPlayerCount \"RoomPlayers : 1\"", town);
		Assert.DoesNotContain("dialogs:", town);
		Assert.Matches("scene TownScene; user \\d+, tutorial 999$", LastLine(next));
	}

	[Fact]
	public void AUserWhoSkipsWearsTheStartingEquipmentInTheTownAndReachesTheQuestDeparture()
	{
		StartProcess.Skipped(DataDir);
		// Character creation (/tutorial/start) gave m_user_init's set, each piece worn in its place.
		var worn = StartProcess.Skipper(DataDir)["Tables"]["t_user_equip"].AsArray().Select(e => ((int)e["position_id"], (int)e["equip_id"])).ToArray();
		Assert.Equal(new[] { (1, 11000001), (2, 14000001), (3, 21000001), (4, 31000001) }, worn);

		// The next run: the town's player is dressed in it (no failure in CallOnInit), and the quest guide leads to a departure.
		string log = StartProcess.Run(DataDir, "tutorial-skip-quest.txt");
		Assert.DoesNotContain("CallOnInit", log);
		Assert.DoesNotContain("no data : MEquipHair", log);
		Assert.Matches("dialog_body_departure\\s+lbl_AreaName \"Green Forest\"\\s+lbl_QuestName \"Into the forest\"", log);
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
