using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The quest loop through the game's own Api classes against the game-server stand-in: quest select,
/// /quest/start, the maps, the battles and the quest's end, with the rules the server keeps.</summary>
public class QuestJobTests : ServerHost
{
	public QuestJobTests()
	{
		// Past the tutorial, as a user who skipped it.
		Send((ok, ng) => new ApiTutorialSkip().SendRequest(ok, ng));
	}

	/// <summary>Sends a request; true when it came back on the success path.</summary>
	static bool Try(Action<Action, Action> send)
	{
		bool done = false, failed = false;
		send(() => done = true, () => failed = true);
		RunUntilReal(() => done || failed);
		Settle();
		return done;
	}

	static void Send(Action<Action, Action> send) => Assert.True(Try(send), "the request went down the error path: " + GameApiManager.ERROR_CODE);

	static string Battle(int map, int symbol)
	{
		string json = null;
		GameApiManager.instance.BattleStartApi(map, symbol, res => json = res, res => json = "");
		RunUntilReal(() => json != null);
		Settle();
		return json;
	}

	static void EndBattle(int historyId, int status, int gold) => Send((ok, ng) => new ApiBattleEnd().SendRequest(false, historyId, status, 3, 5, gold, 100, 100, 40,
		new Dictionary<int, List<int>>(), new Dictionary<int, int>(), new[] { UserDataManagerBase.t_user.id }, false, 0, new Dictionary<string, int>(), ok, ng));

	/// <summary>The server restarted on its data folder with the user's record changed (what other jobs would have given).</summary>
	GameServer.Server Restart(Action<System.Text.Json.Nodes.JsonNode> change)
	{
		Server.Stop();
		string users = Path.Combine(DataDir, "server", "users.json");
		var record = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(users)).AsObject();
		foreach (var pair in record) change(pair.Value);
		File.WriteAllText(users, record.ToJsonString());
		var server = new GameServer.Server(Path.Combine(DataDir, "server")) { UserIdOf = Server.UserIdOf };
		server.Start();
		HttpClient.instance.SetForceDomain(server.BaseUrl);
		return server;
	}

	[Fact]
	public void AnArenaQuestTakesItsTicketsAndIsRefusedWithoutThem()
	{
		Assert.False(Try((ok, ng) => new ApiArenaQuestStart().SendRequest(3, 201, ok, ng)));
		Assert.Equal(GameServer.Server.ErrorNoTicket.ToString(), GameApiManager.ERROR_CODE);
		var server = Restart(user => user["Tables"]["t_user_item"] = System.Text.Json.Nodes.JsonNode.Parse(
			"[{\"id\":1,\"user_id\":" + user["Id"] + ",\"item_id\":700001,\"num\":2}]"));
		try
		{
			Send((ok, ng) => new ApiArenaQuestStart().SendRequest(3, 201, ok, ng));
			Assert.Equal(1, UserDataManager.instance._UseArenaTicket);
			Assert.Equal(1, UserDataManagerBase.t_user_quest.Single(q => q.quest_id == 201).plays);
		}
		finally { server.Stop(); }
	}

	static int[] OpenQuests() => UserDataManager.instance._QuestOpened.area_list.areas.SelectMany(a => a.area).Select(a => a.data.quest_id).ToArray();

	[Fact]
	public void AQuestRunFromSelectThroughItsSymbolsToItsEndPaysExpGoldAndItems()
	{
		int gold = UserDataManagerBase.t_user.gold, exp = UserDataManagerBase.t_user.exp;

		// Quest select: the scenario quests open to a new user; the second waits for the first to be cleared.
		Send((ok, ng) => new ApiQuestInfo().SendRequest((int)QuestType.normal, 0, ok, ng));
		Assert.Equal(new[] { 1 }, OpenQuests());

		Send((ok, ng) => new ApiQuestStart().SendRequest(1, 1, ok, ng));
		Assert.Equal(1, UserDataManagerBase.t_user_quest.Single(q => q.quest_id == 1).plays);
		Send((ok, ng) => new ApiMapStart().SendRequest(1001, ok, ng));
		Assert.Equal(1001, UserDataManager.instance._QuestActive.map_id);

		// The map's first symbol: its battle's waves come from the master rows; a clear pays the battle's exp and gold and the coins picked up.
		var start = LitJson.JsonMapper.ToObject<ApiBattleStartReceiver>(Battle(1001, 1)).result;
		Assert.Equal(10000011, start.stage_list.Single().waves.Single().enemies.Single().enemy_id);
		EndBattle(start.t_user_quest_battle_history_id, 1, 20);
		Assert.Equal(gold + 100 + 20, UserDataManagerBase.t_user.gold);
		Assert.Equal(exp + 40, UserDataManagerBase.t_user.exp);
		Assert.False(UserDataManager.instance._QuestActive.quest_clear);

		// Its boss on the same map, and the quest cleared: the quest's rewards (the first-clear one too), the material among them.
		var boss = LitJson.JsonMapper.ToObject<ApiBattleStartReceiver>(Battle(1001, 2)).result;
		EndBattle(boss.t_user_quest_battle_history_id, 1, 0);
		Assert.True(UserDataManager.instance._QuestActive.quest_clear);
		Send((ok, ng) => new ApiQuestEnd().SendRequest(1, 1, ok, ng));
		Assert.Equal(gold + 120 + 300 + 500 + 1000, UserDataManagerBase.t_user.gold);
		Assert.Equal(exp + 40 + 80 + 60, UserDataManagerBase.t_user.exp);
		Assert.Equal(2, UserDataManagerBase.t_user_material.Where(m => m.material_id == 1).Sum(m => m.num));
		Assert.Equal(1, UserDataManagerBase.t_user_quest.Single(q => q.quest_id == 1).clears);

		// Now the second quest is open.
		Send((ok, ng) => new ApiQuestInfo().SendRequest((int)QuestType.normal, 0, ok, ng));
		Assert.Equal(new[] { 1, 2 }, OpenQuests());
	}

	[Fact]
	public void AnEventQuestShortOfStaminaIsRefusedUntilStaminaIsRecovered()
	{
		// The event area's quest costs 20 of the event's 30 stamina.
		Send((ok, ng) => new ApiEventQuestStart().SendRequest(2, 101, ok, ng));
		Assert.Equal(10, UserDataManagerBase.t_user_event_stamina.stamina);
		Send((ok, ng) => new ApiQuestRetire().SendRequest(0, ok, ng));
		Assert.False(Try((ok, ng) => new ApiEventQuestStart().SendRequest(2, 101, ok, ng)));
		Assert.Equal(GameServer.Server.ErrorNoStamina.ToString(), GameApiManager.ERROR_CODE);

		// Recovering costs 5 core stones, which a new user does not have; with them, the stamina is full again.
		Assert.False(Try((ok, ng) => new ApiEventQuestRecover().SendRequest(1, 0, ok, ng)));
		var server = Restart(user => user["Dia"] = 7);
		try
		{
			Send((ok, ng) => new ApiEventQuestRecover().SendRequest(1, 0, ok, ng));
			Assert.Equal(30, UserDataManagerBase.t_user_event_stamina.stamina);
			Assert.Equal(2, UserDataManagerBase.t_user.dia);
			Send((ok, ng) => new ApiEventQuestStart().SendRequest(2, 101, ok, ng));
			Assert.Equal(10, UserDataManagerBase.t_user_event_stamina.stamina);
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void TheServerRefusesWhatTheQuestInProgressDoesNotAllow()
	{
		// A locked quest is refused with the open-condition error the client shows.
		Assert.False(Try((ok, ng) => new ApiQuestStart().SendRequest(1, 2, ok, ng)));
		Assert.Equal(GameServer.Server.ErrorQuestLocked.ToString(), GameApiManager.ERROR_CODE);

		Send((ok, ng) => new ApiQuestStart().SendRequest(1, 1, ok, ng));
		// A map the quest's order does not lead to is refused.
		Assert.False(Try((ok, ng) => new ApiMapStart().SendRequest(1002, ok, ng)));
		Send((ok, ng) => new ApiMapStart().SendRequest(1001, ok, ng));
		// A symbol not on the map has no battle; a lost battle counts nothing and pays nothing.
		Assert.Equal("", Battle(1001, 3));
		int gold = UserDataManagerBase.t_user.gold;
		var start = LitJson.JsonMapper.ToObject<ApiBattleStartReceiver>(Battle(1001, 1)).result;
		EndBattle(start.t_user_quest_battle_history_id, 4, 50);
		Assert.Equal(gold, UserDataManagerBase.t_user.gold);
		// The same battle cannot be reported twice, nor the quest ended uncleared.
		Assert.False(Try((ok, ng) => new ApiBattleEnd().SendRequest(false, start.t_user_quest_battle_history_id, 1, 0, 0, 0, 0, 0, 0,
			new Dictionary<int, List<int>>(), new Dictionary<int, int>(), new[] { 1 }, false, 0, new Dictionary<string, int>(), ok, ng)));
		Assert.False(Try((ok, ng) => new ApiQuestEnd().SendRequest(1, 1, ok, ng)));

		// The run in progress is what /quest/active reports until it is retired.
		Send((ok, ng) => new ApiQuestActive().SendRequest(ok, ng));
		Assert.False(UserDataManager.instance._QuestActive.end_flag);
		Assert.Equal(1001, UserDataManager.instance._QuestActive.map_id);
		Send((ok, ng) => new ApiQuestRetire().SendRequest(0, ok, ng));
		Send((ok, ng) => new ApiQuestActive().SendRequest(ok, ng));
		Assert.True(UserDataManager.instance._QuestActive.end_flag);
	}
}

/// <summary>The quest jobs run from the start, as their own processes on one data folder.</summary>
public class QuestStartTests : Host
{
	/// <summary>A user past the tutorial (StartProcess.Skipped) with 11 core stones, back on a later day (the login bonus due, the
	/// day's news read); on the map: quest 1 started and its first map entered on the server, and the player's place on that map saved on the
	/// device (BattleMapScene.SaveResume), as a start that ended there leaves them.</summary>
	void PastTheTutorial(bool onTheMap, Action<JsonObject> edit = null)
	{
		StartProcess.Skipped(DataDir, user =>
		{
			if ((string)user["Name"] != "Skipper") return;
			user["Dia"] = 11;
			user["LastLogin"] = "2000-01-01T00:00:00";
			if (onTheMap)
			{
				user["QuestArea"] = 1;
				user["QuestId"] = 1;
				user["QuestMap"] = 1001;
				user["QuestMaps"] = new JsonArray(1001);
				user["QuestStartAt"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				user["Tables"]["t_user_quest"] = JsonNode.Parse("[{\"user_id\":" + user["Id"] +
					",\"area_id\":1,\"quest_id\":1,\"plays\":1,\"clears\":0,\"continues\":0,\"max_hits\":0,\"max_damaged\":0}]");
			}
			edit?.Invoke(user);
		});
		// The day's login bonus not yet shown on the device, its news read.
		string prefs = Path.Combine(DataDir, "playerprefs.txt");
		File.WriteAllLines(prefs, File.ReadAllLines(prefs).Where(l => !l.Contains("\tLastLoginBonus\t") && !l.Contains("\tDAYLY_NEWS\t"))
			.Append("i\tDAYLY_NEWS\t" + DateTime.Now.ToString("yyyyMMdd")).Concat(onTheMap ? new[] { "s\tplayerPos\t0,0,0" } : new string[0]));
	}

	/// <summary>The server's record of the user of the data folder (users.json).</summary>
	JsonNode ServerUser() => StartProcess.Skipper(DataDir);

	/// <summary>Departure and resume (two jobs on one folder): the guide's quest select, "はい" onto the map, the start ended there
	/// by the user, and the next start's title offering to resume the run.</summary>
	[Fact]
	public void TheQuestGuideDepartsOntoTheMapAndARunEndedThereResumesFromTheTitle()
	{
		PastTheTutorial(false);
		string log = StartProcess.Run(DataDir, "quest-select.txt");
		// The town's counters took /quest/info of every type (no "no quest open" error); the guide's list opened.
		Assert.DoesNotContain(GameServer.Server.ErrorQuestFailed.ToString(), log);
		Assert.Contains("Label_title \"シナリオクエスト\"", log);
		Assert.Contains("lbl_quest_story \"Beat the jellyfish and their boss.\"", log);
		// Its plate shows the quest's rewards (m_quest_reward: the material ×2, the first clear's training sword).
		Assert.Matches("parts_quest\\s+swt_bg \\[tap\\][^\\[]+parts_all_icon_1\\s+swt_icon\\s+material\\s+parts_material_icon[^\"]+lbl_bottom \"x2\"[^\\[]+parts_all_icon_2\\s+swt_icon\\s+equip\\s+parts_equip_icon[^\"]+lbl_bottom \"x1\"", log);
		Assert.Matches("dialog_body_departure\\s+lbl_AreaName \"Green Forest\"\\s+lbl_QuestName \"Into the forest\"", log);
		// "はい": /quest/start and /map/start, then the quest's map with its two symbols.
		string map = log.Substring(log.LastIndexOf("[screen] "));
		Assert.StartsWith("[screen] BattleMapScene", map);
		Assert.Contains("nowMapName \"Forest entrance\"", map);
		Assert.Matches("BattleMapPosInfo\\s+symbol_1 \\[tap\\]\\s+symbol_2 \\[tap\\]", map);
		var user = ServerUser();
		Assert.Equal((1, 1, 1001), ((int)user["QuestArea"], (int)user["QuestId"], (int)user["QuestMap"]));
		Assert.Equal(1, (int)user["Tables"]["t_user_quest"].AsArray().Single(q => (int)q["quest_id"] == 1)["plays"]);

		// The run ended on the map: the title offers to resume it (/quest/active), and the map comes back.
		log = StartProcess.Run(DataDir, "quest-resume.txt");
		Assert.Contains("lbl_body \"中断されたクエストを再開しますか？\"", log);
		map = log.Substring(log.LastIndexOf("[screen] "));
		Assert.StartsWith("[screen] BattleMapScene", map);
		Assert.Contains("clearCondition \"Into the forest\"", map);
	}

	[Fact]
	public void AClearedQuestsResultOnTheMapLeadsBackToTheTown()
	{
		// Both symbols of the map beaten: the server counts the quest cleared.
		PastTheTutorial(true, user =>
		{
			user["QuestCleared"] = true;
			user["SymbolClears"] = JsonNode.Parse("{\"1001:1\":1,\"1001:2\":1}");
		});
		string log = StartProcess.Run(DataDir, "quest-clear-result.txt");
		// The quest's rewards as its m_quest_reward rows list them (the material, 2); the gold and exp it counts up are what
		// /quest/end gave, which a run resumed after its last battle never asked (PanelNewResult asks it): none here.
		Assert.Matches("_ResultPanel\\s+swt_Status\\s+Status_Normal[^\\[]+Label_QuestName \"Into the forest\"", log);
		Assert.Matches("DropCardList\\s+parts_all_icon_1\\s+swt_icon\\s+material\\s+parts_material_icon[^\"]+lbl_bottom \"x2\"", log);
		Assert.StartsWith("[screen] TownScene", log.Substring(log.LastIndexOf("[screen] ")));
	}

	/// <summary>The whole run: the first symbol's battle won by attacks, back on the map past it, the boss's battle won, its
	/// result (coins and exp of the battle), /quest/end (the quest's rewards), the quest's result on the map with the level
	/// the exp reached, and the town with it all in the user's data.</summary>
	[Fact]
	public void AWonBattleThatClearsTheQuestShowsBothResultsAndEndsTheQuestWithItsRewards()
	{
		StartProcess.Skipped(DataDir, u => { u["Dia"] = 11; u["Gold"] = 5000; });
		string[] screens = StartProcess.Run(DataDir, "quest-battle-result.txt").Split("[screen] ");
		// The jellyfish's battle won (its exp), the map again, the player past the beaten symbol walking on into the boss's battle.
		Assert.Matches("Result_Battle01_root[^\\n]*\\s+koukenPointValue \"\\d+\"\\s+goldValue \"\\d+\"\\s+expValue \"40\"", screens[1]);
		Assert.StartsWith("BattleMapScene", screens[2]);
		Assert.Matches("_Timer \"0[45]:\\d\\d\"", screens[3]);
		Assert.Matches("Result_Battle01_root[^\\n]*\\s+koukenPointValue \"\\d+\"\\s+goldValue \"\\d+\"\\s+expValue \"80\"", screens[4]);
		Assert.Matches("_ResultPanel\\s+swt_Status\\s+Status_Normal\\s+Label_GoldValue \"500\"\\s+Label_ExpValue \"60\"\\s+Label_QuestName \"Into the forest\"\\s+Label_lvVal \"2\"", screens[5]);
		Assert.Matches("Panel_First_ClearFlame_Root\\s+parts_all_icon_1\\s+swt_icon\\s+etc\\s+parts_etc_icon[^\"]+lbl_bottom \"x1000\"", screens[5]);
		// The first clear's training sword, first got: marked new, its popup shown (/quest/end's new t_user_equip_record row).
		Assert.Matches("parts_all_icon_2\\s+swt_icon\\s+equip\\s+parts_equip_icon[^\"]+lbl_bottom \"x1\"\\s+tex_equip_icon[^\\n]+\\s+spr_new[^\"]+lbl_skill_name \"Training Sword\"", screens[5]);
		Assert.StartsWith("TownScene", screens[6]);
		// The town has the player again (its name label): the battle's room is not taken for the town's.
		Assert.Matches("parts_name_label\\(Clone\\)\\s+lbl_txt \"\\\\nSkipper\"", screens[6]);
		var user = ServerUser();
		// 40 + 80 exp of the battles and 60 of the quest; its 500 gold and the first clear's 1000 (and the battles' 100 + 300).
		Assert.Equal((180, 0, 1), ((int)user["Exp"], (int)user["QuestArea"], (int)user["Tables"]["t_user_quest"].AsArray().Single(q => (int)q["quest_id"] == 1)["clears"]));
		Assert.True((int)user["Gold"] >= 5000 + 400 + 1500);
		Assert.Equal(2, (int)user["Tables"]["t_user_material"].AsArray().Single(m => (int)m["material_id"] == 1)["num"]);
	}

	[Fact]
	public void AnEventQuestShortOfStaminaIsRefusedWithTheGamesDialogAndDepartsOnceCoreStonesRecoverIt()
	{
		// The user's stamina of the event held now is 5 of 30, last spent now; the quest costs 20.
		PastTheTutorial(false, user => user["Tables"]["t_user_event_stamina"] = JsonNode.Parse("[{\"user_id\":" + user["Id"] +
			",\"event_id\":1,\"stamina\":5,\"updated_at\":\"" + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + "\"}]"));

		string[] screens = StartProcess.Run(DataDir, "quest-event-stamina.txt").Split("[screen] ");
		Assert.Matches("dialog_body_event_departure\\s+lbl_use_stamina \"20\"\\s+lbl_AreaName \"Green Forest\"\\s+lbl_QuestName \"Jelly hunt\"[^\\[]+lbl_stamina \"5/30\"", screens[2]);
		// /eventquest/start refused: the game's "no stamina" dialog, then the core stones' recovery asked and confirmed.
		Assert.Matches("dialog_body_nostamina\\s+btn_back \\[tap\\]\\s+btn_ok_self \\[tap\\]\\s+btn_ok_item \\[tap\\]", screens[3]);
		Assert.Contains("lbl_txt \"コアストーンを5個使って抵抗力を回復させます。\\nよろしいですか？\"", screens[4]);
		Assert.Contains("lbl_Title_CoreStoneValue \"11\"", screens[4]);
		// /eventquest/recover: the departure asked again with the stamina full, then the quest's map.
		Assert.Matches("dialog_body_event_departure[^\\[]+lbl_stamina \"30/30\"", screens[5]);
		Assert.StartsWith("BattleMapScene", screens[6]);
		Assert.Matches("BattleMapPosInfo\\s+symbol_1 \\[tap\\]\\s+symbol_2 \\[tap\\]", screens[6]);
		var user = ServerUser();
		Assert.Equal((6, 2, 101), ((int)user["Dia"], (int)user["QuestArea"], (int)user["QuestId"]));
		Assert.Equal(10, (int)user["Tables"]["t_user_event_stamina"].AsArray().Single(r => (int)r["event_id"] == 1)["stamina"]);

		// The quest given up and the stamina row gone (as for a user who never opened the event): its first /event/active
		// gives it full, and the event's stamina label shows it.
		string users = Path.Combine(DataDir, "server", "users.json");
		var all = JsonNode.Parse(File.ReadAllText(users)).AsObject();
		foreach (var u in all.Where(u => (string)u.Value["Name"] == "Skipper"))
		{
			u.Value["QuestArea"] = 0;
			u.Value["Tables"].AsObject().Remove("t_user_event_stamina");
		}
		File.WriteAllText(users, all.ToJsonString());
		Assert.Matches("parts_stamina_info\\s+lbl_heal_title \"[^\"]*\"\\s+lbl_heal \"\\d+\"\\s+lbl_stamina \"30/30\"", StartProcess.Run(DataDir, "quest-event-stamina-first.txt"));
	}

	[Fact]
	public void TheArenaMasterDepartsOnAnArenaBoutForOneOfTheUsersTickets()
	{
		PastTheTutorial(false, user => user["Tables"]["t_user_item"].AsArray().Add(JsonNode.Parse("{\"user_id\":" + user["Id"] + ",\"item_id\":700001,\"num\":2}")));

		string[] screens = StartProcess.Run(DataDir, "quest-arena.txt").Split("[screen] ");
		Assert.Matches("dialog_body_arena_departure\\s+lbl_use_ticket \"1\"\\s+lbl_AreaName \"Green Forest\"\\s+lbl_QuestName \"Arena bout\"\\s+lbl_PlayerTicket \"2\"\\s+lbl_UseTicket \"1\"", screens[1]);
		Assert.StartsWith("BattleMapScene", screens[2]);
		var user = ServerUser();
		Assert.Equal((3, 201), ((int)user["QuestArea"], (int)user["QuestId"]));
		Assert.Equal(1, (int)user["Tables"]["t_user_item"].AsArray().Single(i => (int)i["item_id"] == 700001)["num"]);
	}

	[Fact]
	public void ThePlayerWalksOntoASymbolOfTheResumedMapAndItsBattleLoads()
	{
		PastTheTutorial(true);
		string[] screens = StartProcess.Run(DataDir, "quest-map-walk.txt").Split("[screen] ");
		// The encounter took the room's join answer; the battle's loading screen shows the quest's tips.
		Assert.Matches("Panel_NowLoad_Tips2\\(Clone\\)\\s+_Template1\\s+_HeaderLabel \"Tips\"\\s+_ContentLabel \"Beat the symbols on the map to open the way on.\"", screens[1]);
		// The map's scene change waits for Photon to close, which it does once (no second connect made on the resumed map):
		// the battle comes, not the map's "could not join the battle" error.
		Assert.StartsWith("BattleScene", screens[2]);
		Assert.Contains("_mainAtkBtn [tap]", screens[2]);
		Assert.DoesNotContain("バトルエラー", screens[2]);
	}

	[Fact]
	public void ASymbolMetWithNoCoreStonesAsksFirstAndItsBattleButtonGoesOnToTheBattle()
	{
		PastTheTutorial(true, user => user["Dia"] = 0);
		string[] screens = StartProcess.Run(DataDir, "quest-no-core-stone.txt").Split("[screen] ");
		// The game's own alert (its buy button left without a collider by the dialog's code), the encounter not yet begun.
		Assert.Matches("dialogs:\\s+parts_dialog_base\\(Clone\\)[^\\[]+_Body\\s+dialog_body_NoCoreStoneBattleAlart\\s+btn_ok \\[tap\\]", screens[1]);
		Assert.DoesNotContain("Panel_NowLoad_Tips2", screens[1]);
		// Its battle button: the alert closed, the encounter's loading screen, then the battle.
		Assert.DoesNotContain("dialog_body_NoCoreStoneBattleAlart", screens[2]);
		Assert.Contains("Panel_NowLoad_Tips2(Clone)", screens[2]);
		Assert.StartsWith("BattleScene", screens[3]);
		Assert.Contains("_mainAtkBtn [tap]", screens[3]);
	}

	[Fact]
	public void TheMapsMenuRetiresTheQuest()
	{
		PastTheTutorial(true);
		string log = StartProcess.Run(DataDir, "quest-retire.txt");
		Assert.Contains("lbl_body \"クエストを中止してタウンへ戻ります、よろしいですか？\"", log);
		// The server has no quest in progress any more.
		Assert.Equal(0, (int)ServerUser()["QuestArea"]);
	}
}
