using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The town: the start run as a user past the tutorial (the Photon room, the day's news in the web view, the
/// announcement, the menu), and the rules the town's server calls rest on (the town lock, the novels) through the
/// game's own GameApiManager and Api classes.
/// </summary>
public class TownJobTests : ServerHost
{
	public TownJobTests()
	{
		bool done = false;
		new ApiTutorialSkip().SendRequest(() => done = true, () => done = true);
		RunUntilReal(() => done);
		Settle();
	}

	/// <summary>A request through GameApiManager's raw calls: the reply body, and whether it came on the success path.</summary>
	static (bool ok, string body) Raw(Action<Action<string>, Action<string>> send)
	{
		string body = null;
		bool ok = false;
		send(res => { ok = true; body = res; }, res => body = res);
		RunUntilReal(() => body != null);
		Settle();
		return (ok, body);
	}

	static string Code(string body) => Regex.Match(body, "\"error_code\":(\\d+)").Groups[1].Value;

	/// <summary>Another device's request straight to the server (the user is the device's uuid).</summary>
	string Other(string uuid, string path, string json)
	{
		using var client = new System.Net.Http.HttpClient();
		using var request = new HttpRequestMessage(HttpMethod.Post, Server.BaseUrl + path) { Content = new StringContent(json) };
		request.Headers.Add("X-OBDEREL-UUID", uuid);
		return client.Send(request).Content.ReadAsStringAsync().Result;
	}

	/// <summary>A data folder of a user past the tutorial (who skipped it: StartProcess.Skipped), the server record changed
	/// as given, whose last play was on an earlier day: the next start is the day's first (the login bonus, the day's news).</summary>
	string PastTheTutorial(Action<System.Text.Json.Nodes.JsonObject> edit = null)
	{
		string data = Path.Combine(DataDir, "start");
		StartProcess.Skipped(data, user => { user["LastLogin"] = "2000-01-01T00:00:00"; edit?.Invoke(user); });
		string prefs = Path.Combine(data, "playerprefs.txt");
		File.WriteAllLines(prefs, File.ReadAllLines(prefs).Where(l => !l.Contains("\tLastLoginBonus\t") && !l.Contains("\tDAYLY_NEWS\t")));
		return data;
	}

	[Fact]
	public void TheTownJoinsItsPhotonRoomShowsTheDaysNewsAndTheAnnouncement()
	{
		string data = PastTheTutorial();
		// This folder's server shows the quest banner alone (the gacha banner's period is over).
		File.WriteAllText(Path.Combine(data, "server", "master.local.sql"), "UPDATE m_banner SET to_at = '2000-01-31 23:59:59' WHERE id = 1;");
		string log = StartProcess.Run(data, "town-walk.txt");
		Assert.Matches(@"\[webview\] http://127\.0\.0\.1:\d+/information 200 ""News""", log);
		// No character woke lacking the skeleton it looks up (the scenario panel holds no speaker).
		Assert.DoesNotContain("IndexOutOfRangeException", log);
		string town = log.Substring(log.IndexOf("[screen] TownScene"));
		Assert.Contains("_lblAnnounce \"Welcome to the town!\"", town);
		Assert.DoesNotContain("Room : (none)", town);
		Assert.Contains("btn_other [tap]", town);
		// The back key in town asks whether to go back to the title.
		Assert.Contains("lbl_body \"タイトル画面に戻ります、よろしいですか？ \"", log);
		// The quest banner opens the scenario quests, as the quest guide does.
		string banner = log.Substring(log.LastIndexOf("[screen]"));
		Assert.Contains("Label_title \"シナリオクエスト\"", banner);
		Assert.Contains("lbl_area_name \"Chapter 1\"", banner);

		// The quest banner's period ends while the player stands in town: tapped, it says so.
		data = PastTheTutorial();
		File.WriteAllText(Path.Combine(data, "server", "master.local.sql"), "UPDATE m_banner SET to_at = '2000-01-31 23:59:59' WHERE id = 1;"
			+ "UPDATE m_banner SET to_at = '" + DateTime.Now.AddSeconds(60).ToString("yyyy-MM-dd HH:mm:ss") + "' WHERE id = 2;");
		log = StartProcess.Run(data, "town-banner-ended.txt");
		Assert.DoesNotContain("ArgumentOutOfRangeException", log);
		Assert.Contains("lbl_body \"このイベントは開催期間外です。\"", log);
	}

	[Fact]
	public void ATownScenarioAndANovelPlayOnceAndAreNotOfferedAgain()
	{
		// A user who has cleared the first quest (its town scenario) and received a present (panel 1's novel).
		string data = PastTheTutorial(user =>
		{
			if (string.IsNullOrEmpty((string)user["Uuid"])) return;
			int id = (int)user["Id"];
			user["Tables"]["t_user_quest"] = System.Text.Json.Nodes.JsonNode.Parse("[{\"user_id\":" + id + ",\"area_id\":1,\"quest_id\":1,\"clears\":1,\"plays\":1}]");
			user["PresentsReceived"] = System.Text.Json.Nodes.JsonNode.Parse("[{\"id\":1,\"user_id\":" + id + ",\"commodity_type\":2,\"commodity_id\":0,\"commodity_num\":1000}]");
		});

		string[] screens = StartProcess.Run(data, "town-novel.txt").Split("[screen]");
		// The back key closed only the day's news; the scenario plays with the townsfolk stepped aside, and is registered.
		Assert.DoesNotContain("dialogs:", screens[1]);
		Assert.DoesNotContain("TownCreateNpc", screens[1]);
		Assert.Contains("\"t_user_town_scenario\":[{\"user_id\":", screens[1] + screens[2]);
		// The novel's two lines, one a tap, then its trigger registered.
		Assert.Contains("lbl_speech \"A panel cleared! Come and take its reward.\"", screens[2]);
		Assert.Contains("lbl_name \"Panel Keeper\"", screens[2]);
		Assert.Contains("lbl_speech \"Clear all nine for the set's prize.\"", screens[3]);
		Assert.Contains("\"t_user_novel\":[{\"user_id\":", screens[3]);
		// The next time in town: the townsfolk stand, and no novel plays.
		Assert.Contains("TownCreateNpc", screens[4]);
		Assert.DoesNotContain("lbl_speech", screens[4]);

		// A user whose set 10001 has all nine panels' rewards boxed: the set's novel (panelComplete) plays once.
		data = PastTheTutorial(user => { if (!string.IsNullOrEmpty((string)user["Uuid"])) user["PanelsBoxed"] = System.Text.Json.Nodes.JsonNode.Parse("[1,2,3,4,5,6,7,8,9]"); });
		File.WriteAllText(Path.Combine(data, "server", "master.local.sql"),
			"INSERT INTO m_novel_trigger VALUES (2, 2, 6, 10001, 0, 0, '2000-01-01 00:00:00', '2099-12-31 23:59:59');\n" +
			"INSERT INTO m_novel VALUES (2, 1, 1, 'npc011', 'Panel Keeper', 2, 1, 0.3, 0, 0, '', '', 'The set is complete!');\nUPDATE m_version SET id = id + 1;");
		screens = StartProcess.Run(data, "town-novel-complete.txt").Split("[screen]");
		Assert.Contains("lbl_speech \"The set is complete!\"", screens[1]);
		Assert.Contains("\"t_user_novel\":[{\"user_id\":", screens[1] + screens[2]);
		Assert.DoesNotContain("lbl_speech", screens[2]);
	}

	[Fact]
	public void TheMenusNewsAndHelpPagesOpenAtTheServersAddress()
	{
		string log = StartProcess.Run(PastTheTutorial(), "town-news.txt");
		foreach (var (path, title) in new[] { ("/information", "News"), ("/support/help", "Help") })
			Assert.Matches(@"\[webview\] http://127\.0\.0\.1:\d+" + Regex.Escape(path) + " 200 \"" + title + "\"", log);
		// The FAQ is the publisher's page, not the game server's.
		Assert.Contains("[webview] http://faq.publisher.example/", log);
		// The web view's /check names no user: the server made no user record for it.
		Assert.DoesNotContain("", System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "start", "server", "users.json"))).AsObject().Select(u => u.Key));
	}

	[Fact]
	public void AUserMovesToAnotherDeviceByTheCodeAndPasswordTheMenuIssued()
	{
		string old = PastTheTutorial();
		string log = StartProcess.Run(old, "town-migration.txt");
		Assert.Contains("[Callback] registerMigrationPassword#onSuccess", log);
		string code = Regex.Match(log, "\"migration_code\":\"(\\w+)\"").Groups[1].Value;
		Assert.NotEqual("", code);
		// The last page shows the issued code.
		Assert.Matches("Publish_Page3\\s+btn_ok \\[tap\\]\\s+lbl_id \"" + code + "\"", log);
		string user = Regex.Match(log, @"\[start\] ran .*; user (\d+), tutorial 999").Groups[1].Value;
		Assert.NotEqual("", user);

		// A new device (another data folder beside it, reaching the same game server) enters the code.
		string device = Path.Combine(DataDir, "new-device");
		Directory.CreateDirectory(device);
		Directory.CreateSymbolicLink(Path.Combine(device, "server"), Path.Combine(old, "server"));
		string input = Path.Combine(DataDir, "receive.txt");
		File.WriteAllLines(input, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Inputs", "town-migration-receive.txt"))
			.Select(l => l == "type input_id CODE" ? "type input_id " + code : l));
		log = StartProcess.Run(device, input);
		// The wrong password is refused; the right one shows the user the code leads to, then moves it here.
		Assert.Contains("lbl_body \"引き継ぎコードかパスワードが正しくありません。\"", log);
		Assert.Contains("lbl_dist_id \"" + int.Parse(user).ToString("D10") + "\"", log);
		Assert.Contains("lbl_title \"引き継ぎ完了\"", log);
		Assert.Matches(@"\[start\] ran .*; user " + user + ", tutorial 999", log);

		// The old device is told its play data moved.
		Assert.Contains("lbl_title \"すでに別の端末に引き継がれています\"", StartProcess.Run(old, "town-migration-moved.txt"));
	}

	[Fact]
	public void TheOptionsSaveTheSeVolumeOnCloseAndKeepItOnTheNextStart()
	{
		string data = PastTheTutorial();
		string log = StartProcess.Run(data, "town-options.txt");
		Assert.Contains("Label_SE_Num \"50\"", log);
		// Closing the options saved the volume, and suspending the app from the title wrote it to the data folder.
		string se = File.ReadAllLines(Path.Combine(data, "playerprefs.txt")).Select(l => l.Split('\t')).Single(f => f.Length == 3 && f[1] == "SE_VOLUME")[2];
		Assert.True(float.Parse(se, System.Globalization.CultureInfo.InvariantCulture) < 0.01f, se);
		string kept = StartProcess.Run(data, "town-options-kept.txt");
		Assert.Contains("Label_SE_Num \"0\"", kept);
		// The purchase alert switched on through the SDK is read back from it: the switch offers "off".
		Assert.Contains("[Callback] updatePurchaseAlertSetting#onSuccess", log);
		Assert.Matches("swt_OnOff\\s+btn_Off \\[tap\\]", kept);
	}

	[Fact]
	public void TheTitlesCacheClearAsksFirstAndThenSaysTheDataWillBeFetchedAgain()
	{
		// A user past the tutorial: the skip's start downloaded the bundles, a second start only finds them in the data folder.
		StartProcess.Skipped(DataDir);
		string again = StartProcess.Run(DataDir, "town-cache-start.txt");
		Assert.Contains("[cache] bgm_pack.unity3d#1 from the cache", again);
		Assert.DoesNotContain(" downloaded", again);
		string[] screens = StartProcess.Run(DataDir, "town-cache-clear.txt").Split("[screen]");
		// Asked over the support dialog: run or back; back closed only the question (the support's button opened it again).
		Assert.Matches("lbl_btn_yes \"実行する\"\\s+lbl_btn_no \"戻る\"", screens[1]);
		Assert.Contains("lbl_title \"再取得準備の完了\"", screens[2]);
		Assert.Contains("dialog_body_top_support", screens[2]);
		// Its OK closed every dialog, the title stays.
		Assert.StartsWith(" TitleScene", screens[3]);
		Assert.DoesNotContain("dialogs:", screens[3]);
		// The cache is gone from the data folder: the title's tap downloads the bundles again.
		Assert.Contains("[cache] bgm_pack.unity3d#1 downloaded", screens[3]);
	}

	[Fact]
	public void TheGatekeeperLocksTheTownAndTheTitleOffersToReturnToIt()
	{
		string data = PastTheTutorial();
		string[] screens = StartProcess.Run(data, "town-lock.txt").Split("[screen]");
		// A password no locked town has is refused; the lock gives a new one, shown in the locked town.
		Assert.Contains("lbl_title \"ロックされたタウンに入れません\"", screens[1]);
		string pass = Regex.Match(screens[2], "lbl_TownPass \"(\\d{4})\"").Groups[1].Value;
		Assert.NotEqual("", pass);
		Assert.Contains("lbl_YourRoomNo \"" + pass + "\"", screens[2]);
		// The next start asks at the title whether to go back into it; yes goes back with the same password.
		screens = StartProcess.Run(data, "town-lock-return.txt").Split("[screen]");
		Assert.Contains("lbl_title \"タウンロック中です\"", screens[1]);
		Assert.Contains("lbl_TownPass \"" + pass + "\"", screens[2]);
	}

	[Fact]
	public void ALockedTownIsJoinedByItsPasswordOnlyAndLeftByItsMembers()
	{
		var api = GameApiManager.instance;
		// A wrong password: no locked town has it.
		var wrong = Raw((ok, ng) => api.ExclusiveRoomTryJoin("0000", ok, ng));
		Assert.False(wrong.ok);
		Assert.Equal("4600201", Code(wrong.body));

		// Another device locks a town; its password (at the top of the reply) lets this user in, once.
		string other = Guid.NewGuid().ToString();
		string pass = Regex.Match(Other(other, "/room/generate", "{}"), "\"room_pass\":\"(\\d+)\"").Groups[1].Value;
		Assert.Equal(4, pass.Length);
		Assert.True(Raw((ok, ng) => api.ExclusiveRoomTryJoin(pass, ok, ng)).ok);
		Assert.Equal("4600203", Code(Raw((ok, ng) => api.ExclusiveRoomTryJoin(pass, ok, ng)).body));

		// Leaving needs the town's password; then the town stays while its owner is in it, and goes when he leaves.
		Assert.Equal("4600303", Code(Raw((ok, ng) => api.ExclusiveRoomTryLeave("9999", ok, ng)).body));
		Assert.True(Raw((ok, ng) => api.ExclusiveRoomTryLeave(pass, ok, ng)).ok);
		Assert.Equal("4600303", Code(Raw((ok, ng) => api.ExclusiveRoomTryLeave(pass, ok, ng)).body));
		Assert.DoesNotContain("error_code", Other(other, "/room/leave", "{\"room_pass\":\"" + pass + "\"}"));
		Assert.Equal("4600201", Code(Raw((ok, ng) => api.ExclusiveRoomTryJoin(pass, ok, ng)).body));

		// A town locked by this user gives a new password and takes him out of the one he was in.
		string mine = Regex.Match(Raw((ok, ng) => api.ExclusiveRoomGetGenerate(ok, ng)).body, "\"room_pass\":\"(\\d+)\"").Groups[1].Value;
		Assert.NotEqual("", mine);
		Assert.True(Raw((ok, ng) => api.ExclusiveRoomTryLeave(mine, ok, ng)).ok);
	}

	[Fact]
	public void TheNgListShowsTheBlockedUsersAndRemovesOne()
	{
		Assert.True(NgUser.AddUser(2001, "Rude"));
		Assert.True(NgUser.AddUser(2002, "Spammer"));
		// A button's press goes through the touch manager of the GameCoreRoot prefab.
		new UnityEngine.GameObject("InputManager").AddComponent<InputManager>();
		var list = Boot.NgListContent();
		RunUntil(() => list.GetComponentsInChildren<Container_NGUser_Card>().Length == 2);
		Assert.False(list.transform.Find("lbl_none").gameObject.activeSelf);
		var rude = list.GetComponentsInChildren<Container_NGUser_Card>().Single(c => c._label.text == "Rude");
		UICamera.Click(rude._btn.gameObject);
		RunUntil(() => list.GetComponentsInChildren<Container_NGUser_Card>().Length == 1);
		Assert.Equal(new[] { "Spammer" }, NgUser.GetNgUsers().Select(u => u.username));
		Assert.Equal(0, NgUser.GetUser(2001).userid);
	}

	[Fact]
	public void ANovelReadOnceIsRegisteredAndAnUnknownOneRefused()
	{
		bool done = false, failed = false;
		new ApiNovelIndex().SendRequest(() => done = true, () => failed = true);
		RunUntilReal(() => done || failed);
		Settle();
		Assert.True(done);
		Assert.Empty(UserDataManager.instance._TUserNovel);

		done = failed = false;
		new ApiNovelRegist().SendRequest(99, () => done = true, () => failed = true);
		RunUntilReal(() => done || failed);
		Settle();
		Assert.True(failed);

		for (int i = 0; i < 2; i++)
		{
			done = failed = false;
			new ApiNovelRegist().SendRequest(1, () => done = true, () => failed = true);
			RunUntilReal(() => done || failed);
			Settle();
			Assert.True(done);
		}
		Assert.Equal(new[] { 1 }, UserDataManager.instance._TUserNovel.Select(n => n.novel_id));
	}
}
