// The host's part for the town: what TownScene and NewsScene hold. The town is the UI root with the town UI manager
// (its header, footer and exec button under the paths TownUIManager.Start finds, and one child per body manager the
// areas add through Boot.TownBodies), the town menu (its drawers and the buttons Panel_TownMenu_Name names), the
// speech-bubble root, the chat strip, the banner, the virtual pad, and the scene's managers (TownScene,
// TownCreateNpc, TownNovelManager, TutorialTownUIManager, the character lists).
using System;
using System.Linq;
using UnityEngine;

public static partial class Boot
{
	/// <summary>The town menu's drawers (their button, as the tutorial names them) and the buttons each holds.</summary>
	public static readonly (string drawer, string[] buttons)[] TownMenu =
	{
		("btn_equip", new[] { "btn_EquipChenge", "btn_Composition", "btn_Evolution", "btn_Decomposition", "btn_Sell" }),
		("btn_skill", new[] { "btn_SkillChenge", "btn_SkillComposition" }),
		("btn_other", new[] { "btn_News", "btn_Present", "btn_Friend", "btn_Community", "btn_help", "btn_profile", "btn_ng_list", "btn_option",
			"btn_Contact", "btn_FAQ", "btn_Recommended", "btn_UserMigration", "btn_combo_tree", "btn_SerialCode" }),
		("btn_gatya", new string[0]),
		("btn_shop", new string[0]),
	};

	static partial void RegisterTown()
	{
		TownBodies.Add(town => TownBody<UIOption, Body_Option>(town, "parts_body_option", OptionContent));
		TownBodies.Add(town => TownBody<UIRoomChange, Body_RoomChange>(town, "parts_body_room_change_new", RoomChangeContent));
		TownBodies.Add(town => TownBody<UINglist, Body_Nglist>(town, "parts_body_nglist", NgListContent));
		Scene("TownScene", TownScene);
		Scene("NewsScene", () => { Root<NewsScene>(); MainCamera(); });
		// The town's background (BackgroundManager.CreateBackground: "Bg/bg_town/<name>" in the bundle prefab_bg_town).
		Resources.RegisterPrefab("Bg/bg_town/bg_town_normal", () => { var go = new GameObject("bg_town_normal"); Ground(go); return go; });
		// The town scenario (m_town_scenario.scene) the town plays after the day's news: its title shows for a pause.
		ScenarioPrefabs.Add(CommandChain("town_scenario_001", go => go.AddComponent<Command_Wait>().time = 2f));
	}

	/// <summary>The town scene: the camera, the UI root with the town UI, and the scene's managers.</summary>
	static void TownScene()
	{
		Root<PhotonManager>();
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.SetActive(false);
		Prefab.Fill(camera.AddComponent<CameraController>());
		camera.SetActive(true);

		var uiRoot = new GameObject("UI Root");
		uiRoot.AddComponent<UIRoot>();
		var menu = TownMenuPanel(uiRoot);
		var bubbles = Child(uiRoot, "fukidashi_root");
		bubbles.SetActive(false);
		var bubbleRoot = bubbles.AddComponent<fukidashi_root>();
		TownBanner(uiRoot);
		TownPad(uiRoot);
		var header = Child(uiRoot, "HeaderStatus");

		// The town UI wakes and starts before the scene's controller, whose Start already asks whether a menu is open.
		var townUI = TownUI(uiRoot, menu, bubbles, header);
		TownBodySet(uiRoot, townUI.gameObject);
		// The bubbles open the body managers of the town UI (their inspector references).
		foreach (var field in typeof(fukidashi_root).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
			if (typeof(UIBodyManager).IsAssignableFrom(field.FieldType) && townUI.GetComponentInChildren(field.FieldType, true) is Component body)
				field.SetValue(bubbleRoot, body);
		Prefab.Fill(bubbleRoot);
		var town = new GameObject("TownScene");
		town.SetActive(false);
		var scene = town.AddComponent<global::TownScene>();
		scene.fukidashiRoot = bubbles.GetComponent<fukidashi_root>();
		Prefab.Fill(scene);
		foreach (var start in new[] { scene._PlayerStartPos, scene._PlayerStartPosEvent, scene._PlayerStartPosQuestCounter, scene._PlayerStartPosTutorial })
		{
			start._TraPos = Child(town, "start_pos").transform;
			start._V2RandomArea = new Vector2(2f, 1f);
		}
		town.SetActive(true);

		if (UnityEngine.Object.FindObjectOfType<parts_chat_new_ui>() == null) TownChat(uiRoot);
		bubbles.SetActive(true);

		TownNpcs();
		// The town lock's help pages and the "town locked" notice with its password (DialogManager's list).
		TownDialog("prefab/dialog_body_TownRock_Help1", () => Prefab.Make<dialog_body_TownRock_Help1>());
		TownDialog("prefab/dialog_body_TownRock_Help2", () => Prefab.Make<dialog_body_TownRock_Help2>());
		TownDialog("prefab/dialog_body_roomchage_NEW_confirm", () => Prefab.Make<dialog_body_roomchage_NEW_confirm>("lbl_Title", "lbl_YourRoomNo", "btn_GoTown"));
		TownNovel();
		Root<TutorialTownUIManager>();
		Root<BattleCharacterList>();
		Root<VisiblePlayerList>();
		var labels = new GameObject("ChatLabelManager");
		labels.SetActive(false);
		Set(labels.AddComponent<ChatLabelManager>(), "_PartsChatLabelPrefab", Prefab.Template("prefab/parts_chat_label", () =>
		{
			var label = new GameObject("parts_chat_label");
			TownAdd<UISprite>(label, "spr_Fukidasi");
			TownAdd<UILabel>(label, "lbl_chat");
			return Prefab.Fill(label.AddComponent<parts_chat_label>()).gameObject;
		}).GetComponent<parts_chat_label>());
		labels.SetActive(true);
	}

	/// <summary>
	/// The town novel's layer (TownNovelManager.uiRoot): the two NPCs that speak (each a picture and a speech bubble
	/// with its tails, name and text; the bubble takes the tap that sends the speech on) and the holder of cloned objects.
	/// </summary>
	static void TownNovel()
	{
		var go = new GameObject("TownNovelManager");
		go.SetActive(false);
		var novel = go.AddComponent<TownNovelManager>();
		var root = Child(go, "novel_root");
		novel.uiRoot = root.AddComponent<UIRoot>();
		TownNovelNpc Npc(string name)
		{
			var npc = Child(root, name).AddComponent<TownNovelNpc>();
			TownAdd<UITexture>(npc.gameObject, "texture");
			npc.townNovelTexture = TownAdd<TownNovelTexture>(npc.gameObject, "texture");
			var talk = npc.NovelTalkMessage = TownAdd<NovelTalkMessage>(npc.gameObject, "NovelTalkMessage");
			talk.leftTail = TownAdd<UISprite>(talk.gameObject, "fukidashi/tail_left").gameObject;
			talk.rightTail = TownAdd<UISprite>(talk.gameObject, "fukidashi/tail_right").gameObject;
			talk.fukidashiParent = TownPath(talk.gameObject, "fukidashi");
			talk.serifBG = TownButton(talk.gameObject, "fukidashi/serifBG").gameObject;
			talk.serifBG.AddComponent<UISprite>();
			talk.npcNameLabel = TownAdd<UILabel>(talk.gameObject, "fukidashi/lbl_name");
			talk.speechLabel = TownAdd<UILabel>(talk.gameObject, "fukidashi/serifBG/lbl_speech");
			return npc;
		}
		novel.townNovelNpc1 = Npc("npc_1");
		novel.townNovelNpc2 = Npc("npc_2");
		novel.townNovelNpcObject = Child(root, "npc_object").AddComponent<TownNovelNpcObject>();
		novel.townNpcObjectList = new System.Collections.Generic.List<GameObject>();
		go.SetActive(true);
	}

	/// <summary>
	/// A body manager under the town UI, named as its class (GetBodyManager, Open), with its default body: an object
	/// named as its content prefab, whose _GoInstantiate is that prefab (built by content, instantiated on the first Open).
	/// </summary>
	public static TManager TownBody<TManager, TBody>(TownUIManager town, string contentName, Func<GameObject> content)
		where TManager : UIBodyManager where TBody : UIBody
	{
		var go = Child(town.gameObject, typeof(TManager).Name);
		go.SetActive(false);
		var manager = go.AddComponent<TManager>();
		var bodyGo = Child(go, contentName);
		bodyGo.AddComponent<UIFade>();
		var body = bodyGo.AddComponent<TBody>();
		body._GoInstantiate = Prefab.Template("prefab/" + contentName, content);
		manager._UIBodyDef = body;
		go.SetActive(true);
		return manager;
	}

	/// <summary>UIBodySet: the quest screens' bodies that UIBody.Open tells apart (placeholders where no area built them).</summary>
	static void TownBodySet(GameObject uiRoot, GameObject bodies)
	{
		var go = Child(uiRoot, "UIBodySet");
		go.SetActive(false);
		var set = go.AddComponent<UIBodySet>();
		set.Area = TownFind<Body_AreaSelect>(bodies, go);
		set.Quest = TownFind<Body_QuestSelect>(bodies, go);
		set.Reward = TownFind<Body_Reward>(bodies, go);
		set.Rank = TownFind<Body_Ranking>(bodies, go);
		go.SetActive(true);
	}

	static T TownFind<T>(GameObject bodies, GameObject parent) where T : UIBody
	{
		foreach (var found in bodies.GetComponentsInChildren<T>(true)) return found;
		var go = Child(parent, typeof(T).Name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	/// <summary>A slider a drag moves: its thumb's collider and the foreground sprite whose width the drag is measured on.</summary>
	public static UISlider TownSlider(GameObject parent, string path)
	{
		var slider = TownAdd<UISlider>(parent, path);
		if (slider.GetComponent<BoxCollider>() == null) slider.gameObject.AddComponent<BoxCollider>();
		var bar = TownAdd<UISprite>(slider.gameObject, "Foreground");
		bar.width = 200;
		slider.foregroundWidget = bar;
		return slider;
	}

	/// <summary>The options: the BGM, SE and shown-players sliders with their numbers, and the purchase-alert switch.</summary>
	static GameObject OptionContent()
	{
		var go = new GameObject("parts_body_option");
		var alert = TownSwitcher(go, "swt_OnOff", "btn_On", "btn_Off");
		TownButton(alert.gameObject, "btn_On");
		TownButton(alert.gameObject, "btn_Off");
		foreach (string slider in new[] { "BgmSlider", "SeSlider", "PersonsSlider" }) TownSlider(go, slider);
		TownAdd<UILabel>(go, "Label_BGM_Num");
		TownAdd<UILabel>(go, "Label_SE_Num");
		var part = go.AddComponent<parts_body_option>();
		part.SetList();
		return go;
	}

	/// <summary>The town lock: unlocked (lock, or type a password and join) and locked (the password, copy, unlock).</summary>
	static GameObject RoomChangeContent()
	{
		var go = new GameObject("parts_body_room_change_new");
		var noRock = Child(go, "NoRock");
		TownButton(noRock, "btn_ToRock");
		var input = TownAdd<UIInput>(noRock, "input_pass");
		input.gameObject.AddComponent<BoxCollider>();
		input.label = TownAdd<UILabel>(input.gameObject, "lbl_input");
		input.label.text = input.defaultText = "ロックパスを入力して下さい";
		TownButton(noRock, "btn_ToRockPass");
		var rock = Child(go, "Rock");
		TownAdd<UILabel>(rock, "lbl_RockPass");
		TownButton(rock, "btn_ToCopy");
		TownButton(rock, "btn_UnRock");
		var part = go.AddComponent<parts_body_room_change_new>();
		part._NoRock = noRock;
		part._Rock = rock;
		part.SetList();
		return go;
	}

	/// <summary>The NG list: the blocked users' cards (name and remove button) in a wrapping list, and the none label.</summary>
	public static GameObject NgListContent()
	{
		var go = new GameObject("parts_body_nglist");
		go.SetActive(false);
		var view = Child(go, "view");
		view.AddComponent<UIPanel>();
		var list = Child(view, "ng_user_list");
		var panel = list.AddComponent<panel_ng_user_list>();
		panel.wrapContent = list.AddComponent<UIWrapContent>();
		panel.scrollView = view.AddComponent<UIScrollView>();
		panel.spr_arrow_up = TownAdd<UISprite>(go, "spr_arrow_up");
		panel.spr_arrow_down = TownAdd<UISprite>(go, "spr_arrow_down");
		panel.nonelbl = TownAdd<UILabel>(go, "lbl_none");
		panel.nonelbl.text = "NG登録しているユーザーはいません";
		panel.elementPrefab = Prefab.Template("prefab/Container_NGUser_Card", () =>
		{
			var card = new GameObject("Container_NGUser_Card");
			var ng = card.AddComponent<Container_NGUser_Card>();
			ng._label = TownAdd<UILabel>(card, "lbl_name");
			ng._btn = TownButton(card, "btn_remove");
			return card;
		});
		go.AddComponent<parts_body_nglist>().SetList();
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// TownCreateNpc: one NPC prefab per prefab name the master's quest counters give (its NpcCharacter, a collider to
	/// touch), the name plate (parts_name_npc_label: lbl_txt) and the speech bubble (a button whose switcher shows the
	/// plain or the red bubble) that it instantiates for each counter.
	/// </summary>
	static void TownNpcs()
	{
		var go = new GameObject("TownCreateNpc");
		go.SetActive(false);
		var npcs = go.AddComponent<TownCreateNpc>();
		npcs.npcCharacters = new System.Collections.Generic.List<GameObject>();
		var names = new System.Collections.Generic.List<string>();
		foreach (var counter in DatabaseHelper.GetQuestCounterList())
			if (!string.IsNullOrEmpty(counter.prefab) && !names.Contains(counter.prefab)) names.Add(counter.prefab);
		npcs.projectNpcCharacters = names.ConvertAll(name => Prefab.Template("prefab/npc/" + name, () =>
		{
			var npc = new GameObject(name);
			npc.AddComponent<BoxCollider>();
			npc.AddComponent<Animation>();
			return Prefab.Fill(npc.AddComponent<NpcCharacter>()).gameObject;
		})).ToArray();
		npcs._PartsNameNpcLabel = Prefab.Template("prefab/parts_name_npc_label", () =>
		{
			var label = new GameObject("parts_name_npc_label");
			TownAdd<UILabel>(label, "lbl_txt");
			var plate = label.AddComponent<parts_name_npc_label>();
			plate._LinkUIToWorld = label.AddComponent<LinkUIToWorld>();
			plate.SetList();
			return label;
		});
		npcs._FukidasiSurpriseRoot = Prefab.Template("prefab/fukidashi_surprise_root", () =>
		{
			var bubble = new GameObject("fukidashi_surprise_root");
			bubble.AddComponent<BoxCollider>();
			bubble.AddComponent<UIButton>();
			bubble.AddComponent<LinkUIToWorld>();
			foreach (Transform option in TownSwitcher(bubble, ".", "fukidashi", "fukidashi_Red").transform) option.gameObject.AddComponent<UISprite>();
			return bubble;
		});
		npcs.parts_To_Quest = Prefab.Template("prefab/parts_To_Quest", () => { var arrow = new GameObject("parts_To_Quest"); arrow.AddComponent<UISprite>(); return arrow; });
		go.SetActive(true);
	}

	/// <summary>The title's support dialog (GameCoreRoot's list): the migration to this device, the cache clear, the contact page.</summary>
	public static GameObject TopSupportDialog() => Prefab.Make<dialog_body_top_support>("btn_01", "btn_02", "btn_03");

	/// <summary>A dialog body in DialogManager's prefab list (the GameCoreRoot prefab's list), added once.</summary>
	static void TownDialog(string path, Func<GameObject> build)
	{
		var dialogs = SingletonExecInEdit<DialogManager>.instance;
		var prefab = Prefab.Template(path, build);
		if (!dialogs._GoPrefabList.Contains(prefab)) dialogs._GoPrefabList.Add(prefab);
	}

	/// <summary>
	/// The user-migration dialog of the GameCoreRoot prefab's list (UserMigrationController, opened by
	/// DialogManager.OpenTakeoverCore_Publisher from the town menu and OpenTakeoverCore from the title's support): its pages
	/// (information, the four of the new device, the three of the issuing one), each with the inputs, labels and the
	/// buttons its inspector binds to the controller's methods.
	/// </summary>
	public static GameObject MigrationDialog()
	{
		var go = new GameObject("dialog_TakeoverCode");
		go.SetActive(false);
		var migration = go.AddComponent<UserMigrationController>();
		GameObject Page(string field, string name, params (string button, string method)[] buttons)
		{
			var page = Child(go, name);
			foreach (var (button, method) in buttons)
				TownButton(page, button).onClick.Add(new EventDelegate(migration, method));
			Set(migration, field, page);
			return page;
		}
		UIInput Input(GameObject page, string field, string name)
		{
			var input = TownAdd<UIInput>(page, name);
			input.gameObject.AddComponent<BoxCollider>();
			input.label = TownAdd<UILabel>(input.gameObject, "lbl_" + name);
			Set(migration, field, input);
			return input;
		}
		void Label(GameObject page, string field, string name) => Set(migration, field, TownAdd<UILabel>(page, name));
		Page("_InfoPageObj", "Info_Page", ("btn_close", nameof(UserMigrationController.OnInformationClose)));
		var pub1 = Page("_PubPage1Obj", "Publish_Page1", ("btn_publish", nameof(UserMigrationController.OnGoToPublishInput)), ("btn_close", nameof(UserMigrationController.Close)));
		var pub2 = Page("_PubPage2Obj", "Publish_Page2", ("btn_set", nameof(UserMigrationController.OnPublishSetting)), ("btn_cancel", nameof(UserMigrationController.OnPublishCancel)));
		Label(pub2, "_PubIdLabel", "lbl_id");
		Input(pub2, "_PubPassInput", "input_password");
		var pub3 = Page("_PubPage3Obj", "Publish_Page3", ("btn_ok", nameof(UserMigrationController.OnPublishCompOk)));
		Label(pub3, "_PubCompIdLabel", "lbl_id");
		var dist1 = Page("_DistPage1Obj", "Dist_Page1", ("btn_send", nameof(UserMigrationController.OnDistSend)), ("btn_cancel", nameof(UserMigrationController.OnDistCancel)));
		Input(dist1, "_DistIdInput", "input_id");
		Input(dist1, "_DistPassInput", "input_password");
		var dist2 = Page("_DistPage2Obj", "Dist_Page2", ("btn_cancel", nameof(UserMigrationController.OnDistCancel)));
		foreach (var (field, name) in new[] { ("_DistConfirmIdLabel", "lbl_dist_id"), ("_DistConfirmUserNameLabel", "lbl_dist_name"), ("_DistConfirmLvLabel", "lbl_dist_lv"),
			("_DistConfirmStoneLabel", "lbl_dist_stone"), ("_CurIdLabel", "lbl_cur_id"), ("_CurUserNameLabel", "lbl_cur_name"), ("_CurLvLabel", "lbl_cur_lv"), ("_CurStoneLabel", "lbl_cur_stone") })
			Label(dist2, field, name);
		var ok = TownButton(dist2, "btn_ok");
		ok.onClick.Add(new EventDelegate(migration, nameof(UserMigrationController.OnDistUserDelConfirm)));
		Set(migration, "_DistUserDelConfirmOkBtn", ok);
		var dist3 = Page("_DistPage3Obj", "Dist_Page3", ("btn_cancel", nameof(UserMigrationController.OnDistCancel)));
		var last = TownButton(dist3, "btn_ok");
		last.onClick.Add(new EventDelegate(migration, nameof(UserMigrationController.OnDistLastConfirm)));
		Set(migration, "_DistLastConfirmOkBtn", last);
		Page("_DistPage4Obj", "Dist_Page4", ("btn_ok", nameof(UserMigrationController.OnDistCompOk)));
		return go;
	}

	/// <summary>The object at a path under the parent (each step made when missing).</summary>
	public static GameObject TownPath(GameObject parent, string path)
	{
		var go = parent;
		if (path == ".") return go;
		foreach (string name in path.Split('/'))
		{
			var found = go.transform.Find(name);
			go = found != null ? found.gameObject : Child(go, name);
		}
		return go;
	}

	/// <summary>A component at a path under the parent (added once).</summary>
	public static T TownAdd<T>(GameObject parent, string path) where T : Component
	{
		var go = TownPath(parent, path);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>A switcher root at a path under the parent whose children are its options.</summary>
	public static SwitcherRoot TownSwitcher(GameObject parent, string path, params string[] options)
	{
		var root = TownAdd<SwitcherRoot>(parent, path);
		foreach (string option in options)
		{
			var switcher = TownAdd<Switcher>(root.gameObject, option);
			switcher._Root = root;
			root._SwitcherList.Add(switcher);
		}
		return root;
	}

	/// <summary>A tappable button at a path under the parent.</summary>
	public static UIButton TownButton(GameObject parent, string path)
	{
		var go = TownPath(parent, path);
		if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>();
		return go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
	}

	/// <summary>
	/// The town UI manager: the menu layer's header (title, close to town), footer (back, info, exec switcher, plus and
	/// minus, the shop links), background and blocker, and the body managers each area adds through TownBodies.
	/// </summary>
	static TownUIManager TownUI(GameObject uiRoot, GameObject menu, GameObject bubbles, GameObject header)
	{
		var go = Child(uiRoot, "TownUIManager");
		go.SetActive(false);
		var ui = go.AddComponent<TownUIManager>();
		var uiBase = Child(go, "UI_Base");
		ui._UIBase = uiBase;
		uiBase.AddComponent<UIPanel>();
		TownButton(uiBase, "Panel_Footer/info/btn_back");
		TownAdd<UILabel>(uiBase, "Panel_Footer/info/help_root/Label_info");
		var decide = TownPath(uiBase, "Panel_Footer/parts_Btn_Decide");
		decide.AddComponent<UIWidget>();
		var exec = TownSwitcher(TownPath(uiBase, "Panel_Footer"), "parts_Btn_Decide", "Abled", "Disabled");
		TownButton(decide, "Abled/btn_root/spr_Abled_btn").gameObject.AddComponent<UISprite>();
		TownAdd<UILabel>(decide, "Abled/btn_root/lbl_Abled_btn");
		TownAdd<UILabel>(decide, "Disabled/lbl_Disabled_btn");
		TownButton(uiBase, "Panel_Footer/shop_btn_root/shop_btn_1");
		TownButton(uiBase, "Panel_Footer/shop_btn_root/shop_btn_2");
		TownButton(uiBase, "Panel_Footer/btn_plus");
		TownButton(uiBase, "Panel_Footer/btn_minus");
		TownButton(uiBase, "Panel_Header_Title/btn_town");
		TownAdd<UILabel>(uiBase, "Panel_Header_Title/Title_root/title/Label_title");
		TownAdd<UITexture>(uiBase, "Panel_UI_Bg/BG_Texture");
		Child(go, "blocker").AddComponent<BoxCollider>();
		ui._PanelTownMenu = menu;
		ui._FukidashiRoot = bubbles;
		ui._HeaderStatus = header;
		// One area's body failing to build leaves the others and the town standing (logged, as Unity logs a script's error).
		foreach (var add in TownBodies)
		{
			try { add(ui); }
			catch (Exception e) { UnityEngine.Debug.LogException(e); }
		}
		go.SetActive(true);
		return ui;
	}

	/// <summary>
	/// The town menu: one button a drawer (Panel_TownMenu._ButtonDrawerList), each drawer's buttons in its fade panel,
	/// and the Android/iOS switcher of the social links.
	/// </summary>
	public static GameObject TownMenuPanel(GameObject uiRoot)
	{
		var go = Child(uiRoot, "Panel_TownMenu");
		go.SetActive(false);
		var panel = go.AddComponent<Panel_TownMenu>();
		foreach (var (drawer, buttons) in TownMenu)
		{
			var entry = new ButtonDrawer { _UIButton = TownButton(go, drawer) };
			if (buttons.Length > 0)
			{
				var fade = Child(go, drawer.Substring(4) + "_drawer");
				fade.AddComponent<UIPanel>();
				entry._DrawerFade = fade.AddComponent<DrawerFade>();
				foreach (string button in buttons) TownButton(fade, button);
				fade.SetActive(false);
			}
			panel._ButtonDrawerList.Add(entry);
		}
		var social = TownSwitcher(go.transform.Find("other_drawer").gameObject, "switcher_android_ios_root", "Android", "iOS").gameObject;
		TownButton(social, "Android/btn_twitter_Android");
		TownButton(social, "Android/btn_wiki_Android");
		// The locked town's password, shown while the town is locked (TownRock).
		TownAdd<UILabel>(go, "town_pass/lbl_TownPass");
		panel.SetList();
		go.SetActive(true);
		return go;
	}

	/// <summary>The banner: two images sliding between a hidden and a shown place, each a button.</summary>
	static void TownBanner(GameObject uiRoot)
	{
		var go = Child(uiRoot, "Banner");
		go.SetActive(false);
		var banner = go.AddComponent<Banner>();
		banner._TraHide = Child(go, "hide").transform;
		banner._TraShow = Child(go, "show").transform;
		banner._UIButton1 = TownButton(go, "banner_1");
		banner._UIButton2 = TownButton(go, "banner_2");
		banner._BannerImage1 = TownBannerImage(banner._UIButton1.gameObject);
		banner._BannerImage2 = TownBannerImage(banner._UIButton2.gameObject);
		banner.mBannerList = new System.Collections.Generic.List<MBanner>();
		go.SetActive(true);
	}

	static BannerImage TownBannerImage(GameObject go)
	{
		go.AddComponent<UITexture>();
		var image = Prefab.Fill(go.AddComponent<BannerImage>());
		if (image._Image.GetComponent<UIWidget>() == null) image._Image.gameObject.AddComponent<UITexture>();
		return image;
	}

	/// <summary>
	/// The virtual pad (its sprite and stick) that walks the player, and the touch pointer (Pointer) that walks it to a
	/// touched place, under the UI root.
	/// </summary>
	static void TownPad(GameObject uiRoot)
	{
		var go = Child(uiRoot, "VirtualPad");
		go.SetActive(false);
		go.AddComponent<BoxCollider>();
		var pad = go.AddComponent<VirtualPad>();
		Set(pad, "padSprite", go.AddComponent<UISprite>());
		var stick = Child(go, "stick");
		stick.AddComponent<UISprite>();
		Set(pad, "stick", stick.transform);
		var pointerGo = Child(uiRoot, "Pointer");
		pointerGo.SetActive(false);
		pointerGo.AddComponent<MeshRenderer>();
		var pointer = pointerGo.AddComponent<Pointer>();
		pointer._joystick = pad;
		Set(pad, "pointer", pointer);
		go.SetActive(true);
	}

	/// <summary>The chat strip: the frame, the channel tabs with their badges, the send button and the announce line.</summary>
	static void TownChat(GameObject uiRoot)
	{
		var go = Child(uiRoot, "parts_chat_new_ui");
		go.SetActive(false);
		TownPath(go, "Flame/Top_Flame/btn_ChatFlame/ChatFlameBadge_fx");
		TownButton(go, "Flame/Top_Flame/btn_ChatFlame");
		foreach (string tab in new[] { "world", "area" })
		{
			TownButton(go, "Flame/Tab_Btn/btn_" + tab);
			TownPath(go, "Flame/Tab_Btn/btn_" + tab + "/spr_alart_" + tab);
			TownAdd<UISprite>(go, "Flame/Tab_Btn/btn_" + tab + "/Spr_L_" + tab);
			TownAdd<UISprite>(go, "Flame/Tab_Btn/btn_" + tab + "/Spr_R_" + tab);
		}
		TownAdd<UISprite>(go, "Flame/bg_Color");
		TownAdd<UILabel>(go, "Flame/lbl_who");
		var send = TownSwitcher(TownPath(go, "Flame"), "swt_btn", "btn_Send", "btn_Offline");
		TownButton(send.gameObject, "btn_Send");
		var input = TownAdd<UIInput>(go, "Flame/input_chat");
		input.gameObject.AddComponent<BoxCollider>();
		input.label = TownAdd<UILabel>(input.gameObject, "lbl_inp_chat");
		var chat = go.AddComponent<parts_chat_new_ui>();
		chat.friendButtonFiller = TownFiller<FriendButtonFiller, UIWrapContent>(go, "Flame/friend_list");
		chat.friendButtonFiller.FriendButtonPrefab = Prefab.Template("prefab/parts_chat_direct", () =>
		{
			var cell = new GameObject("parts_chat_direct");
			TownButton(cell, "spr_btn").gameObject.AddComponent<UISprite>();
			cell.AddComponent<BoxCollider>();
			cell.AddComponent<UIButton>();
			TownAdd<UISprite>(cell, "spr_btn/SelectFlame/Spr_R");
			TownAdd<UISprite>(cell, "spr_btn/SelectFlame/Spr_L");
			TownAdd<UILabel>(cell, "spr_btn/lbl_Area");
			foreach (string mark in new[] { "spr_alart_direct", "spr_Off", "spr_On" }) TownAdd<UISprite>(cell, mark);
			return Prefab.Fill(cell.AddComponent<parts_chat_direct>()).gameObject;
		});
		chat.chatMessageFiller = TownFiller<ChatMessageFiller, ObderelUIWrapContent>(go, "Flame/chat_list");
		// Its rows run down the view (ChatMessageFiller's indices fall below 0).
		chat.chatMessageFiller.transform.parent.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		chat.chatMessageFiller.BubblePrefab = Prefab.Template("prefab/parts_chat_message", () =>
		{
			var cell = new GameObject("parts_chat_message");
			foreach (string side in new[] { "self", "other" })
			{
				TownAdd<UISprite>(cell, side + "/spr_" + char.ToUpper(side[0]) + side.Substring(1) + "BG");
				TownAdd<UILabel>(cell, side + "/lbl_" + char.ToUpper(side[0]) + side.Substring(1) + "Name");
				TownAdd<UILabel>(cell, side + "/lbl_" + char.ToUpper(side[0]) + side.Substring(1) + "_txt");
			}
			TownButton(cell, "other/btn_Other").gameObject.AddComponent<UISprite>();
			return Prefab.Fill(cell.AddComponent<parts_chat_message>()).gameObject;
		});
		chat._UIInput = input;
		Prefab.Fill(chat);
		go.SetActive(true);
	}

	/// <summary>A list filled by wrapping cells: the filler under its scroll view, the up and down arrows beside it.</summary>
	static T TownFiller<T, TWrap>(GameObject parent, string path) where T : Component where TWrap : Component
	{
		var frame = TownPath(parent, path);
		TownAdd<UISprite>(frame, "spr_arrow_up");
		TownAdd<UISprite>(frame, "spr_arrow_down");
		var view = Child(frame, "view");
		view.AddComponent<UIPanel>();
		view.AddComponent<UIScrollView>();
		var go = Child(view, "cells");
		go.AddComponent<TWrap>();
		return Prefab.Fill(go.AddComponent<T>());
	}
}
