using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using ExitGames.Client.Photon.Chat;
using Xunit;

/// <summary>Friends and profiles, the exercise hall, the rankings and the world chat, through the game's Api classes and
/// chat client against the server and chat stand-ins.</summary>
public class SocialJobTests : ServerHost
{
	bool Send(Action<Action, Action> send)
	{
		bool done = false, failed = false;
		send(() => done = true, () => failed = true);
		RunUntilReal(() => done || failed);
		Settle();
		return done;
	}

	/// <summary>The master database downloaded as the title does (the weapon levels are read from it), MasterDB's input
	/// blocker under a DialogManager.</summary>
	void DownloadMaster()
	{
		DatabaseManager.CloseDb();
		DatabaseManager.ClearCacheData();
		// What a reply that changes t_user reports to (UserDataManager.UpdateStat).
		var root = GameObject.Find("GameCoreRoot").transform;
		foreach (var type in new[] { typeof(AchievementHelper), typeof(TapJoyManager) })
		{
			var go = new GameObject(type.Name);
			go.transform.SetParent(root, false);
			go.AddComponent(type);
		}
		var dialogs = new GameObject("DialogManager");
		dialogs.transform.SetParent(root, false);
		var blocker = new GameObject("Blocker");
		blocker.transform.SetParent(dialogs.transform, false);
		var indicator = new GameObject("parts_network_access");
		indicator.SetActive(false);
		indicator.transform.SetParent(blocker.transform, false);
		indicator.AddComponent<parts_network_access>();
		typeof(DialogManager).GetField("_blockerObj", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialogs.AddComponent<DialogManager>(), blocker);
		var masterObject = new GameObject("MasterDB");
		masterObject.transform.SetParent(root, false);
		new GameObject("Ready").transform.SetParent(masterObject.transform, false);
		var master = masterObject.AddComponent<MasterDB>();
		PlayerLoop.Frame();
		bool? ready = null;
		master.RefreshDownloadDB((ok, downloaded) => ready = ok);
		RunUntilReal(() => ready.HasValue);
		Assert.True(ready.Value);
	}

	static int[] Ids(PublicUserData[] users) => users.Select(u => u.id).ToArray();

	[Fact]
	public void FriendListSearchFavouriteRegistrationAndComment()
	{
		int me = UserDataManagerBase.t_user.id;
		// The list: the seeded player met in a battle, a friend (status 0).
		Assert.True(Send((ok, ng) => new ApiFriendIndex().SendRequest(new[] { 0, 1 }, ok, ng)));
		PublicUserData friend = Assert.Single(UserDataManager.instance._TUserFriendListList);
		Assert.Equal(0, friend.status);
		Assert.Equal("Player1", friend.name);

		// A search by id: the stranger (no friend status), an id nobody has (id 0, parts_serch's "no such user"), oneself.
		int stranger = friend.id + 1;
		Assert.True(Send((ok, ng) => new ApiFriendIdentify().SendRequest(stranger, ok, ng)));
		Assert.Equal(-1, UserDataManager.instance._TUserFriendList.status);
		Assert.Equal("Player2", UserDataManager.instance._TUserFriendList.name);
		Assert.True(Send((ok, ng) => new ApiFriendIdentify().SendRequest(12345, ok, ng)));
		Assert.Equal(0, UserDataManager.instance._TUserFriendList.id);
		Assert.True(Send((ok, ng) => new ApiFriendIdentify().SendRequest(me, ok, ng)));
		Assert.Equal(me, UserDataManager.instance._TUserFriendList.id);

		// Favourite: accepted for a friend, refused for the stranger.
		Assert.True(Send((ok, ng) => new ApiFriendStatus().SendRequest(friend.id, 1, ok, ng)));
		Assert.Equal(1, UserDataManagerBase.t_user_friend.Single(f => f.friend_id == friend.id).status);
		Assert.False(Send((ok, ng) => new ApiFriendStatus().SendRequest(stranger, 1, ok, ng)));
		Assert.Equal(GameServer.Server.ErrorFriendInvalid.ToString(), GameApiManager.ERROR_CODE);

		// The favourite filter of the list; registration makes the stranger a friend, on both sides.
		Assert.True(Send((ok, ng) => new ApiFriendIndex().SendRequest(new[] { 1 }, ok, ng)));
		Assert.Equal(new[] { friend.id }, Ids(UserDataManager.instance._TUserFriendListList));
		Assert.True(Send((ok, ng) => new ApiFriendRegist().SendRequest(stranger, ok, ng)));
		Assert.Contains(UserDataManagerBase.t_user_friend, f => f.friend_id == stranger && f.status == 0);
		Assert.False(Send((ok, ng) => new ApiFriendRegist().SendRequest(me, ok, ng)));
		Assert.True(Send((ok, ng) => new ApiFriendDataIndex().SendRequest(new[] { stranger, 999 }, ok, ng)));
		Assert.Equal(new[] { stranger }, Ids(UserDataManager.instance._TUserFriendListList));

		// The comment lands in the user's record and in what others see.
		Assert.True(Send((ok, ng) => new ApiFriendComment().SendRequest("Hello there", ok, ng)));
		Assert.Equal("Hello there", UserDataManagerBase.t_user.comment);
		Assert.True(Send((ok, ng) => new ApiFriendIdentify().SendRequest(me, ok, ng)));
		Assert.Equal("Hello there", UserDataManager.instance._TUserFriendList.comment);
	}

	[Fact]
	public void ExerciseHallGivesTheRewardsOfLevelsReachedOnceAndTitlesCanBeWorn()
	{
		DownloadMaster();
		Server.ChangeUser(Uuid, u => u.Table("t_user_weapon_skill").Add(new Dictionary<string, object> { ["user_id"] = u.Id, ["type"] = 11, ["point"] = 150, ["max_lv"] = 1, ["received_lv"] = 0 }));
		// Locked until the town's exercise-hall quest is cleared (parts_exercise_hall_top's error code).
		Assert.False(Send((ok, ng) => new ApiExerciseReward().SendRequest(ok, ng)));
		Assert.Equal("4130001", GameApiManager.ERROR_CODE);

		Server.ChangeUser(Uuid, u => u.Table("t_user_quest").Add(new Dictionary<string, object> { ["user_id"] = u.Id, ["area_id"] = 10, ["quest_id"] = 10005, ["clears"] = 1 }));
		int gold = UserDataManagerBase.t_user.gold;
		Assert.True(Send((ok, ng) => new ApiExerciseReward().SendRequest(ok, ng)));
		// Sword 150 points is level 2: its title and 500 gold, not level 3's title.
		Assert.Equal(new[] { 1 }, UserDataManagerBase.t_user_title.Select(t => t.title_id).ToArray());
		Assert.Equal(new[] { 1 }, UserDataManager.instance._UserDataAdd.t_user_title.Select(t => t.title_id).ToArray());
		Assert.Equal(gold + 500, UserDataManagerBase.t_user.gold);
		Assert.Equal(2, UserDataManagerBase.t_user_weapon_skill.Single().received_lv);
		Assert.Equal(2, UserDataManagerBase.t_user_weapon_skill.Single().level);

		// Asked again, nothing more; more points reach level 3 and its title.
		Assert.True(Send((ok, ng) => new ApiExerciseReward().SendRequest(ok, ng)));
		Assert.Equal(gold + 500, UserDataManagerBase.t_user.gold);
		Assert.Single(UserDataManagerBase.t_user_title);
		Server.ChangeUser(Uuid, u => u.Table("t_user_weapon_skill")[0]["point"] = 300);
		Assert.True(Send((ok, ng) => new ApiExerciseReward().SendRequest(ok, ng)));
		Assert.Equal(new[] { 1, 2 }, UserDataManagerBase.t_user_title.Select(t => t.title_id).OrderBy(i => i).ToArray());

		// A title worn, another taken off; one not held refused.
		Assert.True(Send((ok, ng) => new ApiExerciseTitle().SendRequest(2, ok, ng)));
		Assert.Equal(2, UserDataManagerBase.t_user_title.Single(t => t.selected == 1).title_id);
		Assert.False(Send((ok, ng) => new ApiExerciseTitle().SendRequest(3, ok, ng)));
		Assert.True(Send((ok, ng) => new ApiExerciseTitle().SendRequest(0, ok, ng)));
		Assert.DoesNotContain(UserDataManagerBase.t_user_title, t => t.selected == 1);
	}

	[Fact]
	public void RankingsOrderTheServersUsersByTheirPointsWithTheUsersOwnRecord()
	{
		int me = UserDataManagerBase.t_user.id;
		// Sword: the seeded player's 150 points, then the user's 100; the hammer ranking does not hold the user.
		Server.ChangeUser(Uuid, u => u.Table("t_user_weapon_skill").Add(new Dictionary<string, object> { ["user_id"] = u.Id, ["type"] = 11, ["point"] = 100 }));
		Assert.True(Send((ok, ng) => new ApiRanking().SendRequest(ApiRanking.RankingType.weapon_ranking, 11, 1, false, ok, ng)));
		var sword = UserDataManager.instance.rankingDataArr;
		Assert.Equal(new[] { 1, 2 }, sword.Select(r => r.rank).ToArray());
		Assert.Equal(new[] { 150, 100 }, sword.Select(r => r.score).ToArray());
		Assert.Equal("Player1", sword[0].user_data.name);
		Assert.Equal(me, UserDataManager.instance.rankingDataPersonal.user_id);
		Assert.Equal(2, UserDataManager.instance.rankingDataPersonal.rank);

		Assert.True(Send((ok, ng) => new ApiRanking().SendRequest(ApiRanking.RankingType.weapon_ranking, 14, 1, false, ok, ng)));
		Assert.Equal(new[] { 300 }, UserDataManager.instance.rankingDataArr.Select(r => r.score).ToArray());
		Assert.Null(UserDataManager.instance.rankingDataPersonal);

		// Contribution: the week's co-op points; equal scores share a rank. Page 2 is empty.
		Server.ChangeUser(Uuid, u => u.Table("t_user_multi_battle_points").Add(new Dictionary<string, object> { ["user_id"] = u.Id, ["monday_of_week"] = 1, ["points"] = 200 }));
		Assert.True(Send((ok, ng) => new ApiRanking().SendRequest(ApiRanking.RankingType.contribute_ranking, 1, true, ok, ng)));
		Assert.Equal(new[] { 1, 1, 3 }, UserDataManager.instance.rankingDataArr.Select(r => r.rank).ToArray());
		Assert.Equal(1, UserDataManager.instance.rankingDataPersonal.rank);
		Assert.True(Send((ok, ng) => new ApiRanking().SendRequest(ApiRanking.RankingType.contribute_ranking, 2, false, ok, ng)));
		Assert.Empty(UserDataManager.instance.rankingDataArr);

		// An event with no points yet holds nobody; then that event's points only, not another event's.
		Assert.True(Send((ok, ng) => new ApiRanking().SendRequest(ApiRanking.RankingType.event_ranking, 1, 1, false, ok, ng)));
		Assert.Empty(UserDataManager.instance.rankingDataArr);
		Server.ChangeUser(Uuid, u => u.Table("t_user_event_points").Add(new Dictionary<string, object> { ["user_id"] = u.Id, ["event_id"] = 1, ["points"] = 40 }));
		Server.ChangeUser("seed:2", u => u.Table("t_user_event_points").Add(new Dictionary<string, object> { ["user_id"] = u.Id, ["event_id"] = 1, ["points"] = 60 }));
		Server.ChangeUser("seed:1", u => u.Table("t_user_event_points").Add(new Dictionary<string, object> { ["user_id"] = u.Id, ["event_id"] = 2, ["points"] = 90 }));
		Assert.True(Send((ok, ng) => new ApiRanking().SendRequest(ApiRanking.RankingType.event_ranking, 1, 1, false, ok, ng)));
		Assert.Equal(new[] { 60, 40 }, UserDataManager.instance.rankingDataArr.Select(r => r.score).ToArray());
		Assert.Equal(2, UserDataManager.instance.rankingDataPersonal.rank);
	}

	/// <summary>Another player's chat client on the same chat server.</summary>
	class OtherPlayer : IChatClientListener
	{
		public readonly ChatClient Client;
		public OtherPlayer(int id) { Client = new ChatClient(this); Client.Connect("", "1.1", new ExitGames.Client.Photon.Chat.AuthenticationValues(id.ToString())); Client.Service(); }
		public void Say(int id, string name, string msg) => Client.PublishMessage(ChatController.SUBSCRIBE_ALL, new Dictionary<byte, object>
		{
			[112] = new Dictionary<byte, string> { [2] = id.ToString(), [1] = name, [3] = msg, [5] = "", [6] = id + "-" + msg },
		});
		public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message) { }
		public void OnDisconnected() { }
		public void OnConnected() { }
		public void OnChatStateChange(ChatState state) { }
		public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
		public void OnPrivateMessage(string sender, object message, string channelName) { }
		public void OnSubscribed(string[] channels, bool[] results) { }
		public void OnUnsubscribed(string[] channels) { }
		public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
	}

	[Fact]
	public void WorldChatFromOthersIsLoggedExceptFromBlockedUsers()
	{
		ChatLogger log = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
		try
		{
			log.DeleteLog();
			// The town fetches the friend list before the chat connects (UserDataManager.GetFriends).
			Assert.True(Send((ok, ng) => new ApiFriendIndex().SendRequest(new[] { 0, 1 }, ok, ng)));
			var chat = PhotonChatApi.WelvevikPhotonChatApi.GetInstance();
			chat.Connect(UserDataManagerBase.t_user.id, UserDataManagerBase.t_user.name);
			RunUntil(() => { chat.ChatClient.Service(); return chat.isConnect && chat.ChatClient.PublicChannels.ContainsKey(ChatController.SUBSCRIBE_ALL); }, 10);

			var ann = new OtherPlayer(7001);
			var bob = new OtherPlayer(7002);
			Assert.True(NgUser.AddUser(7002, "Bob"));
			ann.Say(7001, "Ann", "hello town");
			bob.Say(7002, "Bob", "spam");
			chat.ChatClient.Service();

			var buffer = new List<ChatLogData>();
			log.GetLimitLog(buffer, ChatController.CHAT_ALL, 0, 10, 0);
			Assert.Equal(new[] { "hello town" }, buffer.Select(m => m.message).ToArray());
			Assert.Equal("Ann", buffer[0].from_user_name);
			Assert.True(PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers.ContainsKey(7001));

			// Unblocked, the same player is heard again.
			NgUser.DleteUser(7002);
			bob.Say(7002, "Bob", "sorry");
			chat.ChatClient.Service();
			log.GetLimitLog(buffer, ChatController.CHAT_ALL, 0, 10, 0);
			Assert.Equal(new[] { "hello town", "sorry" }, buffer.Select(m => m.message).ToArray());
			chat.Disconnect();
			chat.ChatClient.Service();
			ann.Client.Disconnect();
			bob.Client.Disconnect();
		}
		finally
		{
			log.Close();
		}
	}
}

/// <summary>The friend screen, the profile, the exercise hall, the rankings and the chat run from the start with input files, as users past the tutorial tap them.</summary>
public class SocialStartTests : Host
{
	/// <summary>A row added to one of the test user's tables in users.json (a test's setup between two runs).</summary>
	static void AddRow(System.Text.Json.Nodes.JsonObject user, string table, string row)
	{
		if ((string)user["Name"] != "Skipper") return;
		var rows = user["Tables"][table] as System.Text.Json.Nodes.JsonArray;
		if (rows == null) user["Tables"].AsObject()[table] = rows = new System.Text.Json.Nodes.JsonArray();
		var added = System.Text.Json.Nodes.JsonNode.Parse(row).AsObject();
		added["user_id"] = (int)user["Id"];
		rows.Add(added);
	}

	[Fact]
	public void TheFriendListShowsTheSeededFriendWhoIsMadeAFavouriteAndCannotThenBeBlocked()
	{
		string users = StartProcess.Skipped(DataDir);
		string[] screens = StartProcess.Run(DataDir, "social-friends.txt").Split("[screen]");
		Assert.Contains("lbl_user_name \"Player1\"", screens[1]);
		Assert.Contains("Label_title \"フレンド\"", screens[1]);
		// Their weapon's card: its name and level, the skill set in its slot.
		string card = System.Text.RegularExpressions.Regex.Replace(screens[2].Substring(screens[2].IndexOf("parts_equip_icon_1", StringComparison.Ordinal)), @"\s+", " ");
		Assert.Contains("parts_equip_small_description parts_equip_info lbl_equip_name \"Bronze Sword\" lbl_lv_val \"1\" parts_skill_slot_0 lbl_name \"Slash crystal\"", card);
		string profile = screens[3].Substring(screens[3].IndexOf("dialog_body_user_info_detail", StringComparison.Ordinal));
		Assert.Contains("lbl_user_ID \"1001\"", profile);
		Assert.Contains("btn_Off_favorite", profile);
		Assert.Contains("お気に入りユーザーはNGリストに登録できません。", profile);
		// The favourite is in the user's record on the server, for the next run.
		Assert.Matches("\"friend_id\":1001,\"status\":1", System.IO.File.ReadAllText(users));
	}

	[Fact]
	public void WorldChatBetweenTwoStartsOnOneServerRefusesAKeywordAndHidesABlockedPlayer()
	{
		// Two players past the tutorial whose data folders share one game server's folder (and so its chat server): the
		// first made by the shared skip, Bob by a skip of his own on a second device.
		string a = System.IO.Path.Combine(DataDir, "a"), b = System.IO.Path.Combine(DataDir, "b");
		StartProcess.Skipped(a);
		TitleJobTests.InstalledBefore(b);
		System.IO.Directory.CreateSymbolicLink(System.IO.Path.Combine(b, "server"), System.IO.Path.Combine(a, "server"));
		string skip = System.IO.Path.Combine(DataDir, "skip-bob.txt");
		System.IO.File.WriteAllText(skip, System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Inputs", "new-user-skip.txt")).Replace("type input_name Skipper", "type input_name Bob"));
		string bobId = System.Text.RegularExpressions.Regex.Match(StartProcess.Run(b, skip), @"\[start\] ran .*; user (\d+), tutorial 999").Groups[1].Value;
		Assert.NotEqual("", bobId);
		string chat = System.IO.Path.Combine(DataDir, "chat.txt");
		System.IO.File.WriteAllText(chat, System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Inputs", "social-chat.txt")).Replace("BOB_ID", bobId));

		// Bob starts first (his server built), then the first player.
		var other = System.Threading.Tasks.Task.Run(() => StartProcess.Run(b, "social-chat-other.txt"));
		System.Threading.Thread.Sleep(5000);
		string mine = StartProcess.Run(a, chat);
		string[] screens = mine.Split("[screen]");
		string bob = other.Result;
		string[] bobScreens = bob.Split("[screen]");
		// Neither start's server broke the other's master database or lost its users (no server error, no error dialog).
		foreach (string run in new[] { mine, bob })
		{
			Assert.DoesNotContain("GameServer:", run);
			Assert.DoesNotContain("通信エラー", run);
		}
		var names = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(a, "server", "users.json"))).AsObject().Select(u => (string)u.Value["Name"]);
		Assert.Contains("Skipper", names);
		Assert.Contains("Bob", names);

		// Sent, the first message of the empty chat log: alone in the list (Bob answers seconds later) and over the player;
		// the keyword refused.
		Assert.Contains("lbl_Self_txt \"hello town\"", screens[1]);
		Assert.DoesNotContain("hi from bob", screens[1]);
		Assert.Contains("_UILabel \"hello town\"", screens[1]);
		Assert.Contains("lbl_body \"不適切な言葉が含まれています。\"", screens[1]);
		// Bob got it through the chat server (alone in his list a while later), answered, and later spoke again; the newest
		// message shows in each list.
		Assert.Contains("lbl_Other_txt \"hello town\"", bobScreens[1]);
		Assert.Contains("lbl_Self_txt \"hi from bob\"", bob);
		Assert.Contains("lbl_Self_txt \"are you there\"", bob);
		Assert.Contains("lbl_Other_txt \"hi from bob\"", screens[2]);
		// Bob's profile, found by id: on the NG list.
		Assert.Contains("lbl_user_name \"Bob\"", screens[2]);
		Assert.Contains("btn_NG_SignOut", screens[2]);

		// The chat log: the own message and Bob's answer; neither the refused one nor what Bob said once blocked.
		string copy = "chat-" + Guid.NewGuid().ToString("N") + ".sqlite3";
		System.IO.File.Copy(System.IO.Path.Combine(a, "files", ChatLogger.CHAT_DB_NAME), System.IO.Path.Combine(Application.persistentDataPath, copy));
		ChatLogger log = ChatLogger.GetInstance(copy);
		try
		{
			var buffer = new List<ChatLogData>();
			log.GetLimitLog(buffer, ChatController.CHAT_ALL, 0, 10, 0);
			Assert.Equal(new[] { "hello town", "hi from bob" }, buffer.Select(m => m.message).ToArray());
			Assert.Equal("Bob", buffer[1].from_user_name);
		}
		finally { log.Close(); }
	}

	[Fact]
	public void TheRankingsFromTheirNpcOrderTheServersUsersWithTheUsersOwnRecord()
	{
		// 100 sword points, 250 co-op points this week and 40 points of the held event (the seeded players: 150 sword, 300
		// hammer; 100 and 200 co-op; Player1 60 event points).
		StartProcess.Skipped(DataDir, user =>
		{
			if ((string)user["Name"] == "Skipper") user["Tables"]["t_user_weapon_skill"][0]["point"] = 100;
			AddRow(user, "t_user_multi_battle_points", "{\"monday_of_week\":1,\"week\":0,\"points\":250}");
			AddRow(user, "t_user_event_points", "{\"event_id\":1,\"points\":40}");
			if ((string)user["Name"] == "Player1") user["Tables"].AsObject()["t_user_event_points"] = System.Text.Json.Nodes.JsonNode.Parse("[{\"user_id\":1001,\"event_id\":1,\"points\":60}]");
		});

		string[] screens = StartProcess.Run(DataDir, "social-ranking.txt").Split("[screen]");
		string Ranking(int n) => System.Text.RegularExpressions.Regex.Replace(screens[n].Substring(screens[n].IndexOf("UIRanking", StringComparison.Ordinal)), @"\s+", " ");
		// The top: the weapon and contribution rankings and the held event's.
		Assert.Contains("btn_weapon_ranking [tap] btn_contribute_ranking [tap] grid btn_event_ranking_0 [tap]", Ranking(1));
		// Sword: Player1 first, the user second, in the list and in the own record.
		string sword = Ranking(2);
		Assert.Contains("lbl_Other \"2\" swt_status status_weapon lbl_UserName_weapon \"Skipper\"", sword);
		Assert.Contains("lbl_Gold \"1\" swt_status status_weapon lbl_UserName_weapon \"Player1\"", sword);
		Assert.Contains("lbl_Shilver \"2\" swt_status status_weapon lbl_UserName_weapon \"Skipper\"", sword);
		// Hammer: only Player2; the user's record has no rank.
		string hammer = Ranking(3);
		Assert.Contains("lbl_Other \"-\"", hammer);
		Assert.Contains("lbl_Gold \"1\" swt_status status_weapon lbl_UserName_weapon \"Player2\"", hammer);
		Assert.DoesNotContain("lbl_Shilver", hammer);
		// Contribution: the user's 250 first, then Player2's 200 (Player1's 100 is below the view); the record at the top
		// end, then focused on the user.
		string contribution = Ranking(4);
		Assert.Contains("lbl_Other \"1\" swt_status status_contribute lbl_UserName_contribute \"Skipper\" lbl_score_contribute \"250\"", contribution);
		Assert.Contains("lbl_Shilver \"2\" swt_status status_contribute lbl_UserName_contribute \"Player2\" lbl_score_contribute \"200\"", contribution);
		Assert.Contains("swt_tex swt_top", contribution);
		Assert.Contains("swt_tex swt_user", Ranking(5));
		// The event: Player1's 60 points, then the user's 40.
		string festival = Ranking(6);
		Assert.Contains("lbl_sub_title_R \"討伐Ptランキング\"", festival);
		Assert.Contains("lbl_Other \"2\" swt_status status_event lbl_UserName_event \"Skipper\" lbl_score_event \"40\"", festival);
		Assert.Contains("lbl_Gold \"1\" swt_status status_event lbl_UserName_event \"Player1\" lbl_score_event \"60\"", festival);
		// Player1's profile from a long press on their face.
		string profile = screens[7].Substring(screens[7].IndexOf("dialog_body_user_info_detail", StringComparison.Ordinal));
		Assert.Contains("lbl_user_ID \"1001\" lbl_user_name \"Player1\"", System.Text.RegularExpressions.Regex.Replace(profile, @"\s+", " "));
		// The event's rank rewards: the top ten's, beside the user's rank and points.
		string rewards = System.Text.RegularExpressions.Regex.Replace(screens[8].Substring(screens[8].IndexOf("UIReward", StringComparison.Ordinal)), @"\s+", " ");
		Assert.Contains("lbl_medal_title \"累計討伐ポイント順位\" lbl_medal \"2\"", rewards);
		Assert.Contains("lbl_medal_title \"累計討伐ポイント\" lbl_medal \"40\"", rewards);
		Assert.Contains("lbl_lank_gold \"1~10\"", rewards);
	}

	[Fact]
	public void TheExerciseHallFromItsNpcGivesTheSwordLevelsTitleAndGold()
	{
		// The town's first area cleared, a title held, and in the weapon-skill rows the user is made with (one a weapon, by
		// type) 150 sword and 100 hammer points (each level 2).
		StartProcess.Skipped(DataDir, user =>
		{
			AddRow(user, "t_user_quest", "{\"area_id\":10,\"quest_id\":10005,\"clears\":1}");
			AddRow(user, "t_user_title", "{\"title_id\":2,\"selected\":0}");
			if ((string)user["Name"] == "Skipper") (user["Tables"]["t_user_weapon_skill"][0]["point"], user["Tables"]["t_user_weapon_skill"][3]["point"]) = (150, 100);
		});

		string output = StartProcess.Run(DataDir, "social-exercise.txt");
		string[] screens = output.Split("[screen]");
		string Hall(int n) => System.Text.RegularExpressions.Regex.Replace(screens[n].Substring(screens[n].IndexOf("UIExerciseHall", StringComparison.Ordinal)), @"\s+", " ");
		Assert.Contains("lbl_btn_yes \"次へ\"", screens[1]);
		string reward = screens[2].Substring(screens[2].IndexOf("dialog_body_exercise_hall_reward", StringComparison.Ordinal));
		Assert.Contains("lbl_weapon \"「剣」熟練\"", reward);
		Assert.Contains("lbl_lv \"Lv2\"", reward);
		Assert.Contains("lbl_bottom \"x500\"", reward);
		var user = StartProcess.Skipper(DataDir);
		Assert.Equal(500, (int)user["Gold"]);
		// The sword's and the hammer's titles received, the hammer's worn last.
		Assert.Equal("2:0 1:0 3:1", string.Join(" ", user["Tables"]["t_user_title"].AsArray().Select(t => t["title_id"] + ":" + t["selected"])));
		Assert.Equal(2, (int)user["Tables"]["t_user_weapon_skill"][0]["received_lv"]);
		// The sword's level, points in it and the levels with rewards, each other weapon's level; the sword's plates: level
		// 3's title next, level 2's title received with its gold; the hammer's; the title list: the take-off plate, then the
		// titles held, the worn one first once the last is chosen; over the player the title sent to every client.
		Assert.Contains("Label_lv1 \"2/2\" Label_WPexp1 \"50/200\"", Hall(3));
		Assert.Matches("Label_lv2 \"1/1\" .* Label_lv3 \"1/1\" .* Label_lv4 \"2/2\" Label_WPexp4 \"0/200\" .* Label_lv5 \"1/1\"", Hall(3));
		Assert.Contains("lbl_Reward_Val1 \"2\" lbl_Reward_ValMother1 \"/3\"", Hall(3));
		Assert.Contains("weaponLvLabel \"3\" titleNameLabel \"称号\\n「Sword Master」\"", Hall(4));
		Assert.Matches("parts_all_icon_0 .* lbl_bottom \"x500\" .* weaponLvLabel \"2\" titleNameLabel \"称号\\\\n「Swordsman」\"", Hall(4));
		Assert.Contains("weaponLvLabel \"2\" titleNameLabel \"称号\\n「Hammerer」\"", Hall(5));
		Assert.Contains("Grid TitlePlate(Clone) [tap] titleName \"\" titleText \"\" TitlePlate(Clone) [tap] titleName \"Sword Master\"", Hall(6));
		Assert.Contains("titleName \"Swordsman\" titleText \"Sword proficiency Lv2\" TitlePlate(Clone) [tap] titleName \"Hammerer\" titleText \"Hammer proficiency Lv2\"", Hall(6));
		Assert.Contains("titleText \"\" TitlePlate(Clone) [tap] titleName \"Hammerer\" titleText \"Hammer proficiency Lv2\" TitlePlate(Clone) [tap] titleName \"Sword Master\"", Hall(7));
		Assert.Contains("parts_name_label(Clone) lbl_txt \"Hammerer \\nSkipper\"", System.Text.RegularExpressions.Regex.Replace(screens[8], @"\s+", " "));
		Assert.DoesNotContain("has no method", output);
		Assert.DoesNotMatch(@"at (parts_exercise_hall_\w+|Container_RewardPlate)\.", output);
	}
}
