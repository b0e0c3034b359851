using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The present box, the gacha, panel missions and the medal exchange through the game's own Api classes
/// against the game-server stand-in, with the rules the server keeps.</summary>
public class EconomyRuleTests : ServerHost
{
	public EconomyRuleTests()
	{
		// Past the tutorial, as a user who skipped it.
		Send((ok, ng) => new ApiTutorialSkip().SendRequest(ok, ng));
		// What the town holds that the replies are applied through: the achievement reporter, the present count
		// label, the chat panel (told of rare draws; left asleep), the dialogs; and the downloaded master database.
		var root = GameObject.Find("GameCoreRoot").transform;
		Child<AchievementHelper>(root);
		Child<TapJoyManager>(root);
		Child<PresentTownLabel>(root);
		var chat = new GameObject("parts_chat_new_ui");
		chat.SetActive(false);
		parts_chat_new_ui.instance = chat.AddComponent<parts_chat_new_ui>();
		DatabaseManager.CloseDb();
		DatabaseManager.ClearCacheData();
		var dialogs = Child<Transform>(root, "DialogManager");
		var blocker = Child<Transform>(dialogs, "Blocker");
		var indicator = Child<Transform>(blocker, "parts_network_access").gameObject;
		indicator.SetActive(false);
		indicator.AddComponent<parts_network_access>();
		typeof(DialogManager).GetField("_blockerObj", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialogs.gameObject.AddComponent<DialogManager>(), blocker.gameObject);
		var masterObject = Child<Transform>(root, "MasterDB").gameObject;
		Child<Transform>(masterObject.transform, "Ready");
		var master = masterObject.AddComponent<MasterDB>();
		PlayerLoop.Frame();
		bool? ready = null;
		master.RefreshDownloadDB((ok, downloaded) => ready = ok);
		RunUntilReal(() => ready.HasValue);
		Assert.True(ready.Value);
	}

	static T Child<T>(Transform parent, string name = null) where T : Component
	{
		var go = new GameObject(name ?? typeof(T).Name);
		go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public override void Dispose()
	{
		Settle();
		DatabaseManager.CloseDb();
		DatabaseManager.ClearCacheData();
		base.Dispose();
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

	static void Refused(int code, Action<Action, Action> send)
	{
		Assert.False(Try(send), "the request was not refused");
		Assert.Equal(code.ToString(), GameApiManager.ERROR_CODE);
	}

	static TUserPresent Present(int commodityType) => UserDataManagerBase.t_user_present.First(p => p.commodity_type == commodityType);

	/// <summary>Opens the box and receives all that is in it.</summary>
	static void ReceiveAll()
	{
		Send((ok, ng) => new ApiPresentIndex().SendRequest(ok, ng));
		Send((ok, ng) => new ApiPresentReceive().SendRequest(UserDataManagerBase.t_user_present.Select(p => p.id).ToArray(), ok, ng));
	}

	static int Medals => UserDataManagerBase.t_user_item.Where(i => i.item_id == 600001).Sum(i => i.num);

	[Fact]
	public void PresentsAreReceivedOneAndAllIntoTheUserDataAndKeptInTheHistory()
	{
		Send((ok, ng) => new ApiPresentIndex().SendRequest(ok, ng));
		Assert.Equal(5, UserDataManagerBase.t_user_present.Length);

		// One: the gacha points land in t_user and the present leaves the box for the history.
		int gachap = UserDataManagerBase.t_user.gachap;
		TUserPresent points = Present(5);
		Send((ok, ng) => new ApiPresentReceive().SendRequest(new[] { points.id }, ok, ng));
		Assert.Equal(gachap + points.commodity_num, UserDataManagerBase.t_user.gachap);
		Assert.Equal(4, UserDataManagerBase.t_user_present.Length);
		Assert.DoesNotContain(UserDataManagerBase.t_user_present, p => p.id == points.id);

		// The same present again: nothing of it is in the box any more.
		Refused(GameServer.Server.ErrorPresentNone, (ok, ng) => new ApiPresentReceive().SendRequest(new[] { points.id }, ok, ng));

		// All: the ticket, the medals, the event points and the gold, each in its table.
		int gold = UserDataManagerBase.t_user.gold;
		Send((ok, ng) => new ApiPresentReceive().SendRequest(UserDataManagerBase.t_user_present.Select(p => p.id).ToArray(), ok, ng));
		Assert.Empty(UserDataManagerBase.t_user_present);
		Assert.Equal(1, UserDataManagerBase.t_user_gacha_ticket.Single(t => t.ticket_id == 1).num);
		Assert.Equal(10, Medals);
		Assert.Equal(100, UserDataManagerBase.t_user.eventp);
		Assert.Equal(gold + 500, UserDataManagerBase.t_user.gold);

		// The history lists the five, with the time each was received.
		Send((ok, ng) => new ApiPresentReceived().SendRequest(ok, ng));
		Assert.Equal(5, UserDataManager.instance._TUserPresentReceived.Length);
		Assert.All(UserDataManager.instance._TUserPresentReceived, p => Assert.False(string.IsNullOrEmpty(p.updated_at)));
	}

	[Fact]
	public void AGachaDrawPicksFromItsLogicsRowsSpendsItsCostAndIsRefusedWithoutIt()
	{
		ReceiveAll();
		int[] drawable = { 11000001, 21000001, 31000001, 14000001, 11000002 };
		int equips = UserDataManagerBase.t_user_equip.Length;

		// One draw of the point gacha: 100 points, one equip of its rows in the user's equips.
		Send((ok, ng) => new ApiGachaLot().SendRequest(1, 1, 1, false, ok, ng));
		Assert.Equal(900, UserDataManagerBase.t_user.gachap);
		TGachaResult one = Assert.Single(UserDataManager.LastGachaResult);
		Assert.Contains(one.id, drawable);
		Assert.Equal(equips + 1, UserDataManagerBase.t_user_equip.Length);
		Assert.Contains(UserDataManagerBase.t_user_equip, e => e.id == one.user_equip_id && e.equip_id == one.id);

		// Three single draws at once; then the ten-draw term (1000 points) is more than the 600 left.
		Send((ok, ng) => new ApiGachaLot().SendRequest(1, 1, 3, false, ok, ng));
		Assert.Equal(3, UserDataManager.LastGachaResult.Length);
		Assert.Equal(600, UserDataManagerBase.t_user.gachap);
		Refused(GameServer.Server.ErrorGachaCost, (ok, ng) => new ApiGachaLot().SendRequest(1, 2, 1, false, ok, ng));
		Assert.Equal(600, UserDataManagerBase.t_user.gachap);

		// By ticket: the ticket is spent, not the points.
		Send((ok, ng) => new ApiGachaLot().SendRequest(1, 1, 1, true, ok, ng));
		Assert.DoesNotContain(UserDataManagerBase.t_user_gacha_ticket, t => t.num > 0);
		Assert.Equal(600, UserDataManagerBase.t_user.gachap);
		Assert.Equal(5, UserDataManagerBase.t_user_gacha.Single(g => g.gacha_id == 1).times);

		// The paid gacha: the user holds no core stones (the store sells nothing).
		Refused(GameServer.Server.ErrorGachaCost, (ok, ng) => new ApiGachaLot().SendRequest(3, 4, 1, false, ok, ng));
		// A gacha whose term is over.
		Refused(GameServer.Server.ErrorGachaTerm, (ok, ng) => new ApiGachaLot().SendRequest(4, 6, 1, false, ok, ng));
	}

	[Fact]
	public void DrawsAreRandomAndTheEventGachaStopsAtItsUserMax()
	{
		ReceiveAll();
		// Event points 100 buy two of the event gacha's draws (50 each); its user_max is 3.
		var drawn = new System.Collections.Generic.List<int>();
		for (int i = 0; i < 2; i++)
		{
			Send((ok, ng) => new ApiGachaLot().SendRequest(2, 3, 1, false, ok, ng));
			drawn.Add(UserDataManager.LastGachaResult.Single().id);
		}
		Refused(GameServer.Server.ErrorGachaCost, (ok, ng) => new ApiGachaLot().SendRequest(2, 3, 1, false, ok, ng));
		Assert.Equal(2, UserDataManagerBase.t_user_gacha_logic.Single(l => l.logic_id == 3).times);

		// Six single draws of the point gacha: not one fixed pick (all six the same has a chance below 1 in 1000).
		Send((ok, ng) => new ApiGachaLot().SendRequest(1, 1, 6, false, ok, ng));
		drawn.AddRange(UserDataManager.LastGachaResult.Select(r => r.id));
		Assert.True(drawn.Distinct().Count() > 1, "every draw gave " + drawn[0]);
	}

	[Fact]
	public void APanelRewardIsRefusedUntilThePanelIsClearedAndThenBoxed()
	{
		Send((ok, ng) => new ApiPanelMissionIndex().SendRequest(ok, ng));
		Assert.Equal(9, UserDataManager.instance._TUserPanel.Count(p => p.panel_set_id == 10001));
		Assert.Empty(UserDataManager.instance._PanelReward.panel_ids);
		Assert.Empty(UserDataManager.instance._PanelReward.set_ids);

		// Panel 2 (draw the gacha once) is not cleared yet.
		Refused(GameServer.Server.ErrorPanelNotCleared, (ok, ng) => new ApiPanelMissionReward().SendRequest(new int[0], new[] { 2 }, ok, ng));

		// Receiving the presents clears panel 1 (one present) and panel 3 (three); a draw clears panel 2.
		ReceiveAll();
		Send((ok, ng) => new ApiGachaLot().SendRequest(1, 1, 1, false, ok, ng));
		Send((ok, ng) => new ApiPanelMissionIndex().SendRequest(ok, ng));
		PanelReward reward = UserDataManager.instance._PanelReward;
		Assert.Equal(new[] { 1, 2, 3 }, reward.panel_ids.Select(p => p.panel_id).OrderBy(i => i).ToArray());
		Assert.Empty(reward.set_ids);

		int presents = UserDataManagerBase.t_user_present.Length;
		Send((ok, ng) => new ApiPanelMissionReward().SendRequest(new int[0], new[] { 1, 2, 3 }, ok, ng));
		Assert.Equal(presents + 3, UserDataManagerBase.t_user_present.Length);
		Assert.Equal(3, UserDataManager.instance._TUserPanel.Count(p => p.reward_boxed == 1));
		// Boxed once only; and the set is not complete.
		Refused(GameServer.Server.ErrorPanelNotCleared, (ok, ng) => new ApiPanelMissionReward().SendRequest(new int[0], new[] { 2 }, ok, ng));
		Refused(GameServer.Server.ErrorPanelNotCleared, (ok, ng) => new ApiPanelMissionReward().SendRequest(new[] { 10001 }, new int[0], ok, ng));
	}

	[Fact]
	public void AnEventIsActiveWhileItsTermIsOpenAndRefusedOnceItIsOver()
	{
		Send((ok, ng) => new ApiEventQuestActive().SendRequest(1, ok, ng));
		Assert.Equal(1, UserDataManager.gEventRanking);
		Refused(GameServer.Server.ErrorEventNotHeld, (ok, ng) => new ApiEventQuestActive().SendRequest(2, ok, ng));
	}

	[Fact]
	public void AMedalExchangeSpendsTheMedalsAndIsRefusedPastItsCountOrWithoutMedals()
	{
		ReceiveAll();
		Assert.Equal(10, Medals);
		int equips = UserDataManagerBase.t_user_equip.Length;

		// Reward 1 costs 5 medals, at most twice: an equip and two gacha tickets each time.
		Send((ok, ng) => new ApiExchangerShopExchange().SendRequest(1, 1, ok, ng));
		Assert.Equal(5, Medals);
		Assert.Equal(equips + 1, UserDataManagerBase.t_user_equip.Length);
		Assert.Equal(1, UserDataManager.GetRewardExchangedCount(1, 1));
		Send((ok, ng) => new ApiExchangerShopExchange().SendRequest(1, 1, ok, ng));
		Assert.Equal(0, Medals);
		Assert.Equal(2, UserDataManager.GetRewardExchangedCount(1, 1));
		Refused(GameServer.Server.ErrorExchangeLimit, (ok, ng) => new ApiExchangerShopExchange().SendRequest(1, 1, ok, ng));

		// Reward 2 (no limit) costs 30 medals, which the user does not hold.
		Refused(GameServer.Server.ErrorExchangeMedal, (ok, ng) => new ApiExchangerShopExchange().SendRequest(1, 2, ok, ng));
		Assert.Equal(equips + 2, UserDataManagerBase.t_user_equip.Length);
	}
}

/// <summary>The present box and the gacha run from the start with input files, as a user past the tutorial taps them.</summary>
public class EconomyStartTests : Host
{
	/// <summary>A new user who skipped the tutorial (new-user-skip.txt), the user's server record changed as given.</summary>
	void SkipTutorial(Action<System.Text.Json.Nodes.JsonObject> edit = null) =>
		StartProcess.Skipped(DataDir, user => { if ((string)user["Name"] == "Skipper") edit?.Invoke(user); });

	[Fact]
	public void ThePresentBoxListsThePresentsReceivesOneAndAllAndShowsTheHistory()
	{
		SkipTutorial();
		string output = StartProcess.Run(DataDir, "economy-presents.txt");
		string[] screens = output.Split("[screen]");
		// The box: the login bonus and the operators' presents.
		Assert.Contains("lbl_comment \"Welcome: gacha points\"", screens[1]);
		Assert.Contains("lbl_comment \"Login bonus day 1\"", screens[1]);
		Assert.Contains("lbl_Abled_btn \"全て受け取る\"", screens[1]);
		// The history: the one received, with its time.
		Assert.Contains("lbl_name \"無料ガチャP\"", screens[2]);
		Assert.Contains("受取日時：", screens[2]);
		Assert.DoesNotContain("Soul Medal", screens[2]);
		// All received: each of the five left in the box marked.
		Assert.Equal(5, System.Text.RegularExpressions.Regex.Matches(screens[3], "lbl_received \"受取済\"").Count);
		// The user's data on the server: the box empty, the points and the medals held.
		string users = System.IO.File.ReadAllText(System.IO.Path.Combine(DataDir, "server", "users.json"));
		Assert.Contains("\"Presents\":[]", users);
		Assert.Contains("\"Gachap\":1000", users);
		Assert.Contains("\"item_id\":600001,\"num\":10", users);
	}

	[Fact]
	public void APanelMissionClearedByAPresentIsRewardedFromItsNpcAnUnclearedOneOnlyShownAndTheEventOpens()
	{
		SkipTutorial();
		string[] screens = StartProcess.Run(DataDir, "economy-missions.txt").Split("[screen]");
		// The plates of the set; panel 1 cleared by the present received: its clear dialog and reward.
		Assert.Contains("lbl_panel \"[ffbe5e]Draw[-]the gacha\"", screens[1]);
		string cleared = screens[1].Substring(screens[1].IndexOf("dialogs:", StringComparison.Ordinal));
		Assert.Contains("lbl_complete \"Receive a present を達成しました\"", cleared);
		Assert.Contains("lbl_bottom \"x100\"", cleared);
		// Panel 2's plate: what it asks, no clear.
		string uncleared = screens[2].Substring(screens[2].IndexOf("dialogs:", StringComparison.Ordinal));
		Assert.Contains("lbl_title \"Draw the gacha once.\"", uncleared);
		Assert.DoesNotContain("lbl_complete", uncleared);
		// The event held now, from its NPC: its medal, the time left, its quest and exchange.
		string eventTop = screens[3].Substring(screens[3].IndexOf("parts_body_event_New", StringComparison.Ordinal));
		Assert.Contains("lbl_medal_title \"Soul Medal\"", eventTop);
		Assert.Contains("lbl_quest \"Hunt and collect soul medals.\"", eventTop);
		Assert.Contains("lbl_Exchenge \"Medal Exchange\"", eventTop);
		Assert.Matches("lbl_sub_title_R \"残り[0-9]+日\"", eventTop);
		// The server boxed panel 1's reward only.
		var user = StartProcess.Skipper(DataDir);
		Assert.Equal("[1]", user["PanelsBoxed"].ToJsonString());
	}

	[Fact]
	public void TheGachaDrawsByPointsAndByTicketRefusesTheTenDrawShowsTheEventBonusAndNoCoreStones()
	{
		// The user's holdings: 1100 gacha points, 100 event points, one gacha ticket.
		int equips = 0;
		SkipTutorial(user =>
		{
			user["Gachap"] = 1100;
			user["Eventp"] = 100;
			user["Tables"]["t_user_gacha_ticket"] = System.Text.Json.Nodes.JsonNode.Parse("[{\"user_id\":" + (int)user["Id"] + ",\"ticket_id\":1,\"num\":1}]");
			equips = user["Tables"]["t_user_equip"].AsArray().Count;
		});

		string log = StartProcess.Run(DataDir, "economy-gacha.txt");
		string[] screens = log.Split("[screen]");
		// The gacha: the tabs of the gachas held now (the old one is over), the point gacha first.
		Assert.Contains("lbl_Tub01_txt \"Point Gacha\"", screens[1]);
		Assert.Contains("lbl_Tub01_txt \"Premium Gacha\"", screens[1]);
		Assert.DoesNotContain("Old Gacha", screens[1]);
		Assert.Contains("status_point_value \"1,100\"", screens[1]);
		// One draw paid by the points: its effect waits for the tap on the water, then shows the card drawn; its tap
		// closes the effect over the result, an equip of the gacha's rows, the card's.
		Assert.Matches("PanelSwitcher\\s+Panel_GachaFx\\s+btn_screen \\[tap\\]", screens[2]);
		string card = System.Text.RegularExpressions.Regex.Match(screens[3], "CardRoot[\\s\\S]*?_EquipIconUIMaskTexture texture=(\\d+)_256").Groups[1].Value;
		Assert.NotEqual("", card);
		Assert.Contains("LabelCaption \"Point Gacha結果\"", screens[4]);
		Assert.Matches("lbl_name \"(Bronze Sword|Leather Cap|Leather Armour|Iron Hammer|Silver Sword)\"", screens[4]);
		Assert.Contains("One_Result", screens[4]);
		Assert.Contains("_EquipIconUIMaskTexture texture=" + card + "_256", screens[4]);
		Assert.DoesNotContain("btn_screen [tap]", screens[4]);
		// The ten-draw paid by the other 1000 points, through its effect to the list of ten.
		Assert.Contains("LabelCaption \"Point Gacha連続10回結果\"", screens[5]);
		Assert.Equal(10, System.Text.RegularExpressions.Regex.Matches(screens[5], "parts_equip_icon\\(Clone\\)").Count);
		Assert.DoesNotContain("btn_screen [tap]", screens[5]);
		// No points left: the ticket is counted; the ten-draw needs ten and is refused.
		Assert.Contains("status_point_value \"1\"", screens[6]);
		Assert.Contains("lbl_body \"Gacha pointsが不足しています。\"", screens[6]);
		// The single draw paid by the ticket, its effect skipped by the back key.
		Assert.Contains("LabelCaption \"Point Gacha結果\"", screens[7]);
		Assert.DoesNotContain("btn_screen [tap]", screens[7]);
		// The event gacha, paid with event points, and its bonus dialog: a gacha ticket.
		Assert.Contains("LabelCaption \"Event Gacha結果\"", screens[8]);
		string bonus = screens[8].Substring(screens[8].IndexOf("dialogs:", StringComparison.Ordinal));
		Assert.Contains("lbl_txt \"Event Gachaのおまけ\"", bonus);
		Assert.Contains("lbl_bottom \"x1\"", bonus);
		// The paid gacha: no core stones held.
		Assert.Contains("dialog_body_core_stone_not_enough", screens[9]);
		Assert.Contains("lbl_core_stone_num \"0\"", screens[9]);
		Assert.Contains("lbl_message \"コアストーンが50個不足しています。\"", screens[9]);
		// Every gacha has its level rows, the one whose term is over too.
		Assert.DoesNotContain("no data", log);
		// The user's data: thirteen equips drawn, the points, the ticket and 50 event points spent, the bonus boxed.
		var user = StartProcess.Skipper(DataDir);
		Assert.Equal(0, (int)user["Gachap"]);
		Assert.Equal(50, (int)user["Eventp"]);
		Assert.Equal(equips + 13, user["Tables"]["t_user_equip"].AsArray().Count);
		Assert.Equal(0, (int)user["Tables"]["t_user_gacha_ticket"][0]["num"]);
		Assert.Contains(user["Presents"].AsArray(), p => (int)p["commodity_type"] == 16 && (string)p["message"] == "Gacha bonus");
	}

	[Fact]
	public void TheMedalExchangeListsTheRewardsExchangesTwiceAndRefusesPastItsCountOrForWantOfMedals()
	{
		SkipTutorial();
		Schedule("INSERT INTO m_event_rewards VALUES (2, 3, 0, 2, 2, 14, 31000001, 1, 0);");
		string[] screens = StartProcess.Run(DataDir, "economy-exchange.txt").Split("[screen]");
		// The list: the 10 medals held, reward 1 for 5 medals (none of 2 made yet), reward 2 for 30 with no limit (not the
		// other event's reward 2).
		string list = screens[1].Substring(screens[1].IndexOf("parts_body_reward", StringComparison.Ordinal));
		Assert.Contains("lbl_medal_title \"Soul Medal\"", list);
		Assert.Contains("lbl_medal \"10\"", list);
		Assert.Contains("lbl_ex_gold \"5\"", list);
		Assert.Contains("lbl_num \"0/2\"", list);
		Assert.Contains("lbl_ex_shilver \"30\"", list);
		Assert.Contains("_EquipIconUIMaskTexture texture=14000001_256", list);
		Assert.DoesNotContain("texture=31000001_256", list);
		// Reward 2's button is off: its tap opens no dialog.
		Assert.DoesNotContain("dialogs:", screens[2]);
		// Reward 1: its confirmation, then the exchange.
		Assert.Contains("lbl_exchange_message \"Soul Medal5枚を景品と交換します\"", screens[3]);
		Assert.Contains("lbl_exchange_remain \"残り2回交換可能\"", screens[3]);
		Assert.Contains("lbl_body \"メダルを景品に交換しました。\"", screens[4]);
		Assert.Contains("lbl_medal \"5\"", screens[4]);
		Assert.Contains("lbl_num \"1/2\"", screens[4]);
		// Twice: stamped, the medals spent, and its tap opens nothing more.
		Assert.Contains("lbl_num \"2/2\"", screens[5]);
		Assert.Contains("lbl_medal \"0\"", screens[5]);
		Assert.Contains("get_stamp", screens[5]);
		Assert.DoesNotContain("dialogs:", screens[5]);
		// The user's data: no medals, two exchanges recorded, the prizes (two tickets and an equip each time) held.
		var user = StartProcess.Skipper(DataDir);
		Assert.Contains(user["Tables"]["t_user_item"].AsArray(), i => (int)i["item_id"] == 600001 && (int)i["num"] == 0);
		Assert.Equal(2, (int)user["Tables"]["t_user_reward_exchanged"][0]["times"]);
		Assert.Equal(5, (int)user["Tables"]["t_user_gacha_ticket"][0]["num"]);
		Assert.Equal(2, user["Tables"]["t_user_equip"].AsArray().Count(e => (int)e["equip_id"] == 11000002));
	}

	/// <summary>This data folder's server changes its master rows (its operators' schedule: DIR/server/master.local.sql)
	/// under a new master version, so that the game downloads them on its next start.</summary>
	void Schedule(string sql)
	{
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(DataDir, "server"));
		System.IO.File.WriteAllText(System.IO.Path.Combine(DataDir, "server", "master.local.sql"), sql + "\nUPDATE m_version SET id = id + 1;");
	}

	[Fact]
	public void WithNoEventHeldTheEventGuideShowsTheNoEventDialog()
	{
		SkipTutorial();
		Schedule("UPDATE m_terms SET to_at = '2000-01-31 23:59:59', close_at = '2000-01-31 23:59:59' WHERE id = 1;");
		string[] screens = StartProcess.Run(DataDir, "economy-no-event.txt").Split("[screen]");
		string dialog = screens[1].Substring(screens[1].IndexOf("dialogs:", StringComparison.Ordinal));
		Assert.Contains("lbl_title \"イベント\"", dialog);
		Assert.Contains("lbl_body \"開催中のイベントはありません。\\n次回の開催をお待ちください。\"", dialog);
		Assert.DoesNotContain("parts_body_event_New", screens[1]);
		Assert.DoesNotContain("dialogs:", screens[2]);
	}

	[Fact]
	public void TheMenusShopButtonIsOffAndTheShopBannerShowsBuyingIsOffThenTheTitle()
	{
		SkipTutorial();
		Schedule("INSERT INTO m_banner VALUES (3, 0, 'banner_shop', 3, 30, 7, '8', 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59');");
		string[] screens = StartProcess.Run(DataDir, "economy-shop.txt").Split("[screen]");
		// The town menu: the other drawers take taps, the shop button is not there to tap.
		Assert.Contains("btn_gatya [tap]", screens[1]);
		Assert.DoesNotContain("btn_shop", screens[1]);
		// The shop banner: this version's own dialog, then the title.
		Assert.Contains("lbl_body \"現在コアストーンの\\n購入はできません。\"", screens[2]);
		Assert.StartsWith(" TitleScene", screens[3]);
	}
}

