// The host's part for the town's social screens: the friend screen (UIFriend: the friend list, the search by id), the
// profile dialog (dialog_body_user_info_detail) the list, the search and the menu's profile button open, the exercise
// hall (UIExerciseHall) and the rankings (UIRanking), each built with the children its scripts look up by name: a
// part is a child under the name GetParts asks for, its widgets under the names its dictionaries key them by
// (lbl_* labels, spr_* sprites, tex_* textures, btn_* buttons, swt_*=a|b switchers and their options). Also the chat: the
// player's chat bubble and the chat server shared by the starts on one game server.
using System;
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterSocial()
	{
		// The chat server is shared by the starts whose data folders share one game server's folder (server/), as two
		// players on one server: a message one publishes reaches the other's chat client.
		ExitGames.Client.Photon.Chat.ChatClient.RelayFile = System.IO.Path.Combine(PlayerLoop.DataPath, "server", "photon_chat.log");
		// The player prefab's chat bubble (PlayerCharacter._ChatLabel, which ChatController.SayAll shows the sent text in):
		// a child holding its sprite, shown while a message is up.
		Resources.RegisterPrefab("Player", () =>
		{
			var go = PlayerPrefab();
			var bubble = Child(go, "ChatLabel");
			var player = go.GetComponent<PlayerCharacter>();
			player._ChatLabel = bubble.AddComponent<ChatLabel>();
			typeof(ChatLabel).GetField("_BubbleSp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(player._ChatLabel, bubble.AddComponent<SpriteRenderer>());
			return go;
		});
		TownBodies.Add(town =>
		{
			TownBody<UIFriend, Body_Friend>(town, "parts_body_friend", FriendContent);
			var hall = TownBody<UIExerciseHall, Body_ExerciseHall>(town, "parts_body_exercise_hall", ExerciseHallContent);
			// The dojo NPC's bubble opens the hall (fukidashi_root.OpenExerciseHall).
			town._FukidashiRoot.GetComponent<fukidashi_root>()._UIExerciseHall = hall;
			// The rankings from the ranking NPC's bubble (fukidashi_root.OpenRanking opens "UIRanking"), its two help pages
			// shown on the first visit.
			TownBody<UIRanking, Body_Ranking>(town, "parts_body_ranking", RankingContent);
			TownDialog("prefab/dialog_body_Ranking_Help1", () => new GameObject("dialog_body_Ranking_Help1", typeof(dialog_body_Ranking_Help1)));
			TownDialog("prefab/dialog_body_Ranking_Help2", () => new GameObject("dialog_body_Ranking_Help2", typeof(dialog_body_Ranking_Help2)));
			// The hall's two help pages, shown once before its first request.
			TownDialog("prefab/dialog_body_ExerciseHall_Help1", () => new GameObject("dialog_body_ExerciseHall_Help1", typeof(dialog_body_ExerciseHall_Help1)));
			TownDialog("prefab/dialog_body_ExerciseHall_Help2", () => new GameObject("dialog_body_ExerciseHall_Help2", typeof(dialog_body_ExerciseHall_Help2)));
			// A title received: the weapon and level it was reached by, and the rewards of that level.
			TownDialog("prefab/dialog_body_exercise_hall_reward", () => SocialPart<dialog_body_exercise_hall_reward>(null, "dialog_body_exercise_hall_reward", null, dialog =>
			{
				dialog.headerWeaponIcon = W<UISprite>(dialog.gameObject, "spr_weapon");
				dialog.headerWeaponTextLabel = W<UILabel>(dialog.gameObject, "lbl_weapon");
				dialog.headerWeaponLvLabel = W<UILabel>(dialog.gameObject, "lbl_lv");
				dialog.popUpRewardGrid = W<UIGrid>(dialog.gameObject, "grid");
				dialog.PopUpRewardItem = Prefab.Template("prefab/PopUpRewardItem", () =>
				{
					var item = new GameObject("PopUpRewardItem");
					item.AddComponent<PopUpRewardItemSet>().itemName = W<UILabel>(item, "lbl_name");
					TitleAllIcon(item, "parts_all_icon");
					return item;
				});
			}).gameObject);
			TownDialog("prefab/dialog_body_user_info_detail", () => SocialPart<dialog_body_user_info_detail>(null, "dialog_body_user_info_detail",
				UserInfoDetail, dialog => dialog._PartsUserInfoDetail = dialog.GetComponentInChildren<parts_user_info_detail>(true)).gameObject);
			// The chat connection (Photon Chat) that the chat strip sends by and the log is kept by.
			if (UnityEngine.Object.FindObjectOfType<ChatController>() == null) Child(town.transform.parent.gameObject, "ChatController").AddComponent<ChatController>();
			// The face icons of users (parts_user_icon) are captured from a man's and a woman's skeleton by their cameras.
			if (town.GetComponentInChildren<UserIconCaptureManager>(true) == null)
			{
				var go = Child(town.gameObject, "UserIconCaptureManager");
				go.SetActive(false);
				var capture = go.AddComponent<UserIconCaptureManager>();
				capture.cameraMan = Child(go, "cameraMan").AddComponent<Camera>();
				capture.cameraWoman = Child(go, "cameraWoman").AddComponent<Camera>();
				capture.skeletonAtlasChangerMan = IconSkeleton(go, "skeletonMan");
				capture.skeletonAtlasChangerWoman = IconSkeleton(go, "skeletonWoman");
				go.SetActive(true);
			}
			// The town's set of bodies kept once opened, which every body's Open reads (the bodies the areas added, a blank
			// body for one not built).
			if (town.GetComponentInChildren<UIBodySet>(true) == null)
			{
				var set = Child(town.gameObject, "UIBodySet").AddComponent<UIBodySet>();
				set.Area = town.GetComponentInChildren<Body_AreaSelect>(true);
				set.Quest = town.GetComponentInChildren<Body_QuestSelect>(true);
				set.Reward = town.GetComponentInChildren<Body_Reward>(true);
				set.Rank = town.GetComponentInChildren<Body_Ranking>(true);
				Prefab.Fill(set);
			}
		});
	}

	static PlayerSkeletonAtlasChanger IconSkeleton(GameObject parent, string name)
	{
		var go = Child(parent, name);
		go.AddComponent<global::SkeletonAnimation>();
		go.AddComponent<SlotColorController>();
		return Prefab.Fill(go.AddComponent<PlayerSkeletonAtlasChanger>());
	}

	/// <summary>Named widgets under an object by path ("path:btn" names the kind outright); "swt_name=a|b" is a switcher root
	/// whose options are a and b.</summary>
	static void SocialWidgets(GameObject go, params string[] specs)
	{
		foreach (string spec in specs)
		{
			string[] split = spec.Split('=');
			GameObject w = split[0].Contains(":") ? null : TownPath(go, split[0]);
			if (split.Length > 1)
			{
				var root = w.AddComponent<SwitcherRoot>();
				foreach (string option in split[1].Split('|'))
				{
					var o = Child(w, option);
					if (option.StartsWith("btn_")) { o.AddComponent<BoxCollider>(); o.AddComponent<UIButton>(); }
					else if (option.StartsWith("spr_")) o.AddComponent<UISprite>();
					var switcher = o.AddComponent<Switcher>();
					switcher._Root = root;
					root._SwitcherList.Add(switcher);
				}
				continue;
			}
			string[] named = split[0].Split(':');
			if (named.Length > 1) w = TownPath(go, named[0]);
			string kind = named.Length > 1 ? named[1] + "_" : w.name;
			if (kind.StartsWith("lbl_")) w.AddComponent<UILabel>();
			else if (kind.StartsWith("spr_")) w.AddComponent<UISprite>();
			else if (kind.StartsWith("tex_")) w.AddComponent<UITexture>();
			else if (kind.StartsWith("btn_")) { w.AddComponent<BoxCollider>(); w.AddComponent<UIButton>(); }
		}
	}

	/// <summary>A screen part under the name its parent looks it up by, its widgets and inner parts made first so that its
	/// collected lists hold them.</summary>
	static T SocialPart<T>(GameObject parent, string name, Action<GameObject> inner, params string[] widgets) where T : Component =>
		SocialPart<T>(parent, name, inner, null, widgets);

	/// <summary>A screen part whose references to its inner parts are set (by <paramref name="set"/>) as the prefab sets them.</summary>
	static T SocialPart<T>(GameObject parent, string name, Action<GameObject> inner, Action<T> set, params string[] widgets) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		SocialWidgets(go, widgets);
		inner?.Invoke(go);
		T part = go.AddComponent<T>();
		set?.Invoke(part);
		Prefab.Fill(part);
		go.SetActive(true);
		return part;
	}

	/// <summary>A user's face icon (parts_user_icon): the face texture, the tap frame, the favourite mark.</summary>
	static void UserIcon(GameObject parent) => SocialPart<parts_user_icon>(parent, "parts_user_icon", null, "tex_face", "spr_frame:btn", "swt_favo=spr_Onfavo|spr_Offfavo");

	/// <summary>A list laid out by a ScrollController under its scroll view, copying the element prefab.</summary>
	static void SocialScroll(GameObject parent, string name, string elementPath, Func<GameObject> element)
	{
		var view = Child(parent, name + "_view");
		view.AddComponent<UIPanel>();
		view.AddComponent<UIScrollView>();
		var list = Child(view, name);
		list.SetActive(false);
		list.AddComponent<UIGrid>();
		list.AddComponent<ScrollController>()._ScrollElement = Prefab.Template(elementPath, element);
		list.SetActive(true);
	}

	/// <summary>The friend screen (parts_body_friend): the right-hand buttons, the friend list, the search by id.</summary>
	static GameObject FriendContent() => SocialPart<parts_body_friend>(null, "parts_body_friend", body =>
	{
		SocialPart<parts_friend_party_btn_right>(body, "parts_friend_party_btn_right", null, "btn_01", "btn_02", "btn_03", "btn_04");
		SocialPart<parts_friend_list_left>(body, "parts_friend_list_left", list => SocialScroll(list, "scr_friend_list", "prefab/parts_user_info_2", FriendPlate));
		var search = SocialPart<parts_serch>(body, "parts_serch", part =>
		{
			SocialWidgets(part, "btn_search", "input_id", "input_id/lbl_input");
			var input = part.transform.Find("input_id").gameObject;
			input.AddComponent<BoxCollider>();
			input.AddComponent<UIInput>().label = input.transform.Find("lbl_input").GetComponent<UILabel>();
		});
		// The prefab's search button calls OnClickSearch (its onClick list); the part's own handler only plays the sound.
		search.transform.Find("btn_search").GetComponent<UIButton>().onClick.Add(new EventDelegate(search, "OnClickSearch"));
	}).gameObject;

	/// <summary>A friend's plate (parts_user_info_2): its tap area, texts, online and lock marks, login place, icon.</summary>
	static GameObject FriendPlate() => SocialPart<parts_user_info_2>(null, "parts_user_info_2", plate =>
	{
		plate.AddComponent<UIWidget>();
		SocialPart<parts_login>(plate, "parts_login", login =>
		{
			var root = login.AddComponent<SwitcherRoot>();
			foreach (string option in new[] { "spr_icon_login_Player", "spr_icon_login", "spr_icon_logout" })
			{
				var switcher = Child(login, option).AddComponent<Switcher>();
				switcher._Root = root;
				root._SwitcherList.Add(switcher);
			}
		}, "lbl_room_num_Player", "lbl_room_num");
		UserIcon(plate);
	}, plate => plate.pui = plate.GetComponentInChildren<parts_user_icon>(true), "spr_bg:btn", "lbl_lv_val", "lbl_comment", "lbl_user_name", "lbl_total_score_val", "lbl_quest_status", "spr_RockIcon", "swt_Online=Online|Offline").gameObject;

	/// <summary>The profile (parts_user_info_detail): the user's texts and comment, the favourite, block and chat switches,
	/// the online and lock marks, the four worn equips and their popup, the face icon.</summary>
	static void UserInfoDetail(GameObject dialog) => SocialPart<parts_user_info_detail>(dialog, "parts_user_info_detail", detail =>
	{
		for (int i = 1; i <= 4; i++) EquipIcon(detail, "parts_equip_icon_" + i);
		EquipPopup(detail);
		// The popup's anchors are where it is shown at run time (none in the prefab: its first toggle opens it).
		var popup = detail.GetComponentInChildren<parts_equip_small_description>(true);
		foreach (Transform anchor in new[] { popup._TraParent, popup._TraDefParent }) if (anchor != null) UnityEngine.Object.DestroyImmediate(anchor.gameObject);
		popup._TraParent = popup._TraDefParent = null;
		UserIcon(detail);
		// The own comment is typed into its label (Player_comment holds the input).
		var input = detail.transform.Find("swt_Comment/Player_comment").gameObject;
		input.AddComponent<BoxCollider>();
		input.AddComponent<UIInput>().label = TownAdd<UILabel>(input, "lbl_comment_player");
	}, "lbl_rock", "spr_RockIcon", "lbl_user_ID", "lbl_user_name", "lbl_lv_val", "lbl_total_score_val", "lbl_quest_status",
		"swt_Favorite=btn_On_favorite|btn_Off_favorite", "swt_NG=btn_NG_SignUp|btn_NG_SignOut", "swt_Chat=btn_On_chat|btn_Off_chat",
		"swt_Online=Online|Offline", "swt_Comment=Player_comment|Other_comment", "swt_Comment/Other_comment/lbl_comment_other");

	/// <summary>The exercise hall (parts_body_exercise_hall): the top with its three buttons, the five weapons' proficiency
	/// plates, a weapon's reward list and the title change list.</summary>
	static GameObject ExerciseHallContent() => SocialPart<parts_body_exercise_hall>(null, "parts_body_exercise_hall", body =>
	{
		var titles = SocialPart<parts_exercise_hall_change_title>(body, "parts_exercise_hall_change_title", part =>
		{
			var grid = Child(Child(part, "scroll"), "Grid");
			grid.AddComponent<UIGrid>();
			// The scroll view the list takes from its Grid, on the Grid's own panel, which keeps the plates in but clips none
			// (as NGUI's scroll view takes a panel that does not clip).
			grid.AddComponent<UIPanel>().clipping = UIPanel.Clipping.ConstrainButDontClip;
			grid.AddComponent<UIScrollView>();
		}, part =>
		{
			part.grid = part.transform.Find("scroll/Grid").GetComponent<UIGrid>();
			part.titlePlate = Prefab.Template("prefab/TitlePlate", () =>
			{
				var go = new GameObject("TitlePlate");
				var plate = Prefab.Fill(go.AddComponent<TitlePlate>());
				// The list it belongs to is set when a copy is made (no list of its own in the prefab).
				UnityEngine.Object.DestroyImmediate(plate.changeTitleTop.gameObject);
				plate.changeTitleTop = null;
				go.AddComponent<BoxCollider>();
				go.AddComponent<UIButton>().onClick.Add(new EventDelegate(plate, "SetSelected"));
				return go;
			});
		});
		var rewards = SocialPart<parts_exercise_hall_reward_list>(body, "parts_exercise_hall_reward_list", null, part =>
		{
			part.rewardGrid = Child(part.gameObject, "rewardGrid").AddComponent<UIGrid>();
			// A level's plate: its six reward icons (parts_all_icon_0 to _5).
			part.rewardItem = Prefab.Template("prefab/Container_RewardPlate", () => SocialPart<Container_RewardPlate>(null, "Container_RewardPlate", plate =>
			{
				for (int i = 0; i < 6; i++) TitleAllIcon(plate, "parts_all_icon_" + i);
			}).gameObject);
		});
		var specs = new System.Collections.Generic.List<string>();
		for (int i = 1; i <= 5; i++)
			specs.AddRange(new[] { "Container_WeaponListPlate" + i + ":btn", "Label_lv" + i + ":lbl", "Label_WPexp" + i + ":lbl", "lbl_Status" + i, "lbl_BonusVal" + i,
				"lbl_Reward_Val" + i, "lbl_Reward_ValMother" + i });
		// The weapon list and the top refer to each other: both set before either is filled (else Fill would make each an
		// empty part of the other's kind, which throws on its first lookup).
		SocialPart<parts_exercise_hall_weapon_list>(body, "parts_exercise_hall_weapon_list", part =>
		{
			for (int i = 1; i <= 5; i++) Child(part, "meter_slider" + i).AddComponent<UISlider>();
		}, part =>
		{
			part._PartsExerciseHallRewardList = rewards;
			part.exerciseTop = SocialPart<parts_exercise_hall_top>(body, "parts_exercise_hall_top", null, top =>
			{
				top._PartsExerciseHallChangeTitle = titles;
				top._PartsExerciseHallWeaponList = part;
			}, "btn_check_weapon_level", "btn_check_challenge", "btn_change_title");
		}, specs.ToArray());
	}, hall =>
	{
		// The body's references to its parts, set as the prefab sets them (else Fill would make empty ones).
		hall._PartsExerciseHallTop = hall.GetComponentInChildren<parts_exercise_hall_top>(true);
		hall._PartsExerciseHallChangeTitle = hall.GetComponentInChildren<parts_exercise_hall_change_title>(true);
		hall._PartsExerciseHallWeaponList = hall.GetComponentInChildren<parts_exercise_hall_weapon_list>(true);
		hall._PartsExerciseHallRewardList = hall.GetComponentInChildren<parts_exercise_hall_reward_list>(true);
	}).gameObject;
	/// <summary>The rankings (parts_body_ranking): the top with the weapon, contribution and held events' buttons and the
	/// deadline, the user's own record with its focus switch, the left panels of each kind (the weapon kind's sword and
	/// hammer buttons, the contribution reward, the event's buttons), the two frame titles and the plate list. The body's
	/// script sits after its parts (its references to them set), so that they are awake with their widgets collected when
	/// its Awake hands the focus button its actions.</summary>
	static GameObject RankingContent()
	{
		var body = new GameObject("parts_body_ranking");
		body.SetActive(false);
		SocialPart<parts_rankng_top>(body, "parts_rankng_top", top =>
		{
			Child(top, "grid").AddComponent<UIGrid>();
			Child(top, "NormalEvents");
		}, top =>
		{
			top._UIGrid = top.transform.Find("grid").GetComponent<UIGrid>();
			top._NormalEvents = top.transform.Find("NormalEvents").gameObject;
		}, "btn_weapon_ranking", "btn_contribute_ranking", "grid/btn_event_ranking_0", "grid/btn_event_ranking_1", "grid/btn_event_ranking_2", "Count/lbl_Count");
		// The focus switch shows which end the list is at: its two faces are images.
		SocialPart<parts_ranking_my_record>(body, "parts_ranking_my_record", record =>
		{
			RankingPlate(record, "parts_ranking_user_plate_User");
			foreach (Transform face in record.transform.Find("tex/swt_tex")) face.gameObject.AddComponent<UISprite>();
		},
			record => record._parts_ranking_user_plate_User = record.GetComponentInChildren<parts_ranking_user_plate>(true), "btn_Focus", "tex/swt_tex=swt_top|swt_user");
		SocialPart<parts_ranking_l>(body, "parts_ranking_l", left =>
		{
			SocialWidgets(left, "swt_panel=event|contribute|weapon");
			var panels = left.transform.Find("swt_panel");
			SocialPart<parts_ranking_l_event>(panels.Find("event").gameObject, "parts_ranking_l_event", null, "btn_total_pt", "btn_goto_reward_pt");
			SocialPart<parts_ranking_l_weapon>(panels.Find("weapon").gameObject, "parts_ranking_l_weapon", weapon =>
			{
				SocialWidgets(weapon, "btnGrid/btn_sword", "btnGrid/btn_hummer");
				// The two buttons act as one radio group.
				var toggles = new System.Collections.Generic.List<ObderelUIToggleButtonColorState>();
				foreach (Transform button in weapon.transform.Find("btnGrid")) toggles.Add(button.gameObject.AddComponent<ObderelUIToggleButtonColorState>());
				foreach (var toggle in toggles) toggle.others = toggles.ToArray();
			});
			SocialPart<parts_ranking_l_contribute>(panels.Find("contribute").gameObject, "parts_ranking_l_contribute", contribute =>
			{
				TitleAllIcon(contribute, "parts_all_icon");
				SocialPart<parts_common_label>(contribute, "parts_common_label", null, "lbl_txt");
			}, contribute =>
			{
				contribute._parts_all_icon = contribute.GetComponentInChildren<parts_all_icon>(true);
				contribute._parts_common_label = contribute.GetComponentInChildren<parts_common_label>(true);
			}, "btn_Run");
		}, left =>
		{
			left._parts_ranking_l_event = left.GetComponentInChildren<parts_ranking_l_event>(true);
			left._parts_ranking_l_weapon = left.GetComponentInChildren<parts_ranking_l_weapon>(true);
			left._parts_ranking_l_contribute = left.GetComponentInChildren<parts_ranking_l_contribute>(true);
		});
		SocialPart<parts_r_frame>(body, "parts_r_frame", null, "lbl_sub_title_R");
		SocialPart<parts_l_frame>(body, "parts_l_frame", null, "lbl_sub_title_L");
		Part<parts_ranking_user_plate_list>(body, "parts_ranking_user_plate_list", list =>
		{
			IconScroll(list, "prefab/parts_ranking_user_plate", () => RankingPlate(null, "parts_ranking_user_plate"), "scr_ranking_user_plate", 1);
			Part<parts_equip_small_description>(list, "parts_equip_small_description", null);
			TownAdd<UILabel>(list, "noneUser").text = "ランキングデータがありません";
			TownAdd<UISprite>(list, "up");
			TownAdd<UISprite>(list, "down");
		});
		SocialPart<parts_rankng_npc>(body, "parts_rankng_npc", null);
		SocialPart<parts_body_ranking>(body, "parts_body_ranking", null, ranking =>
		{
			ranking._parts_rankng_top = body.GetComponentInChildren<parts_rankng_top>(true);
			ranking._parts_ranking_my_record = body.GetComponentInChildren<parts_ranking_my_record>(true);
			ranking._parts_ranking_l = body.GetComponentInChildren<parts_ranking_l>(true);
			ranking._parts_r_frame = body.GetComponentInChildren<parts_r_frame>(true);
			ranking._parts_ranking_user_plate_list = body.GetComponentInChildren<parts_ranking_user_plate_list>(true);
			ranking._parts_l_frame = body.GetComponentInChildren<parts_l_frame>(true);
			ranking._parts_rankng_npc = body.GetComponentInChildren<parts_rankng_npc>(true);
		});
		body.SetActive(true);
		return body;
	}

	/// <summary>A ranking plate (parts_ranking_user_plate): the rank by medal or number, the frame, the name and score of
	/// the ranking's kind, the face icon and the ranked weapon.</summary>
	static GameObject RankingPlate(GameObject parent, string name) => Part<parts_ranking_user_plate>(parent, name, plate =>
	{
		UserIcon(plate);
		EquipIcon(plate, "parts_equip_icon");
	}, "swt_Lank=Lank_Gold|Lank_Shilver|Lank_Bronze|Lank_Other", "swt_Lank/Lank_Gold/lbl_Gold", "swt_Lank/Lank_Shilver/lbl_Shilver",
		"swt_Lank/Lank_Bronze/lbl_Bronze", "swt_Lank/Lank_Other/lbl_Other",
		"swt_flame=flame_Gold|flame_Shilver|flame_Bronze|flame_Other|flame_Player_Normal|flame_Player_Event",
		"swt_status=status_weapon|status_contribute|status_event", "swt_status/status_weapon/lbl_UserName_weapon",
		"swt_status/status_contribute/lbl_UserName_contribute", "swt_status/status_contribute/lbl_score_contribute",
		"swt_status/status_event/lbl_UserName_event", "swt_status/status_event/lbl_score_event").gameObject;
}
