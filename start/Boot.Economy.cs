// The host's part for the town's economy screens: the body managers the town UI holds for the present box
// (UIPresentBox), the gacha (UIGacha), panel missions (UIPanelMission), events (UIEvent) and the medal exchange
// (UIReward), their bodies and the prefabs those bodies instantiate, each built with the children the scripts look up
// by name and nothing else.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterEconomy()
	{
		// The draw's effect prefabs Panel_GachaFx loads (category "prefab_gacha_fx"), from the local bundle list as
		// ResourceManager looks them up when no bundle of that name is downloaded.
		LocalBundle("prefab_gacha_fx",
			("01_Panel_Gacha_charge_fx", () =>
			{
				var go = new GameObject("01_Panel_Gacha_charge_fx");
				go.AddComponent<Animator>();
				var fx = go.AddComponent<Panel_Gacha_charge_fx>();
				fx._CardRoot = Child(go, "CardRoot").transform;
				fx._CardMultiRoot = Child(go, "CardMultiRoot").transform;
				return go;
			}),
			("02_Gacha_BG_charge_fx_root", () => FxRoot("02_Gacha_BG_charge_fx_root", true)),
			("02_Gacha_BG_free_fx_root", () => FxRoot("02_Gacha_BG_free_fx_root", true)),
			("03_water_drop_fx_root", () => new GameObject("03_water_drop_fx_root")),
			("04_splash_fx_root", () => FxRoot("04_splash_fx_root", false)),
			("05_card_back_bright_fx_root", () => FxRoot("05_card_back_bright_fx_root", false)));
		TownBodies.Add(town =>
		{
			if (UnityEngine.Object.FindObjectOfType<PresentTownLabel>() == null)
				Prefab.Fill(Child(town.gameObject, "PresentTownLabel").AddComponent<PresentTownLabel>());
			TownBody<UIPresentBox>(town, Body<Body_PresentBox>(PresentBoxPrefab()));
			TownBody<UIGacha>(town, Body<Body_Gacha>(GachaPrefab()), Body<Body_GachaResult>(GachaResultPrefab()));
			GachaFxSwitcher(town);
			var missions = TownBody<UIPanelMission>(town, Body<Body_PanelMission>(PanelMissionPrefab()));
			// The town's bubbles open the panel missions through their reference (fukidashi_root.OpenPanelMission).
			if (town._FukidashiRoot != null && town._FukidashiRoot.GetComponent<fukidashi_root>() != null)
				town._FukidashiRoot.GetComponent<fukidashi_root>()._UIPanelMission = missions;
			// The Event Guide's bubble opens the event (fukidashi_root.OpenEventQuest).
			var bubbles = town._FukidashiRoot != null ? town._FukidashiRoot.GetComponent<fukidashi_root>() : null;
			var events = TownBody<UIEvent, Body_Event>(town, "parts_body_event_New", EventContent);
			if (bubbles != null) bubbles._UIEvent = events;
			// The event's exchange button and the Medal Trader's bubble open the medal exchange (fukidashi_root.OpenMedalChange).
			var reward = TownBody<UIReward, Body_Reward>(town, "parts_body_reward", RewardContent);
			if (bubbles != null) bubbles._UIReward = reward;
			if (UnityEngine.Object.FindObjectOfType<Panel_Badge_Btn>() == null)
				Prefab.Fill(Child(town.gameObject, "Panel_Badge_Btn").AddComponent<Panel_Badge_Btn>());
			// The dialog the paid gacha opens when the user's core stones are short: its message, whose <num> it fills.
			var dialogs = DialogManager.instance;
			if (dialogs != null && !dialogs._GoPrefabList.Exists(p => p != null && p.name == "dialog_body_core_stone_not_enough"))
				dialogs._GoPrefabList.Add(Prefab.Template("prefab/dialog_body_core_stone_not_enough", () =>
				{
					var go = Prefab.Make<dialog_body_core_stone_not_enough>("btn_yes", "btn_no", "lbl_core_stone_num", "lbl_message");
					go.transform.Find("lbl_message").GetComponent<UILabel>().text = "コアストーンが<num>個不足しています。";
					return go;
				}));
			if (dialogs != null && !dialogs._GoPrefabList.Exists(p => p != null && p.name == "dialog_body_panelmission_info"))
				dialogs._GoPrefabList.Add(PanelMissionDialogPrefab());
			var more = new Dictionary<string, Func<GameObject>> { ["dialog_body_medal_exchange_confirm"] = MedalExchangeConfirm, ["dialog_body_gacha_OMAKE"] = GachaBonusDialog };
			foreach (var dialog in more)
				if (dialogs != null && !dialogs._GoPrefabList.Exists(p => p != null && p.name == dialog.Key))
					dialogs._GoPrefabList.Add(Prefab.Template("prefab/" + dialog.Key, dialog.Value));
		});
	}

	/// <summary>A body manager under the town UI holding the given bodies, the first its default; the town UI
	/// collects it into _UIBodyManagerList when it starts.</summary>
	static M TownBody<M>(TownUIManager town, params UIBody[] bodies) where M : UIBodyManager
	{
		var go = new GameObject(typeof(M).Name);
		go.SetActive(false);
		go.transform.SetParent(town.transform, false);
		var manager = go.AddComponent<M>();
		foreach (UIBody body in bodies) body.transform.SetParent(go.transform, false);
		manager._UIBodyDef = bodies[0];
		Prefab.Fill(manager);
		go.SetActive(true);
		return manager;
	}

	/// <summary>A body named as its prefab (its key in the manager's _UIBodyDic), with the fade it opens by.</summary>
	static B Body<B>(GameObject prefab) where B : UIBody
	{
		var go = new GameObject(prefab.name);
		go.AddComponent<UIFade>();
		var body = go.AddComponent<B>();
		body._GoInstantiate = prefab;
		return Prefab.Fill(body);
	}

	/// <summary>A named child carrying a component (a button gets the collider that takes its touches).</summary>
	static T W<T>(GameObject parent, string name) where T : Component
	{
		var go = Child(parent, name);
		if (typeof(T) == typeof(UIButton)) go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	/// <summary>A switcher root whose children (made by <paramref name="make"/>, named as the options) are its switchers.</summary>
	static SwitcherRoot Switch(GameObject parent, string name, Action<GameObject> make)
	{
		var root = W<SwitcherRoot>(parent, name);
		make(root.gameObject);
		foreach (Transform option in root.transform)
		{
			var switcher = option.gameObject.AddComponent<Switcher>();
			switcher._Root = root;
			root._SwitcherList.Add(switcher);
		}
		return root;
	}

	/// <summary>The present box: tabs for the box and the history, the page buttons and number, the grid of plates.</summary>
	static GameObject PresentBoxPrefab() => Prefab.Template("prefab/parts_body_present_box", () =>
	{
		var go = new GameObject("parts_body_present_box");
		var part = go.AddComponent<parts_body_present_box>();
		foreach (string tab in new[] { "Tab_Btn_01", "Tab_Btn_02" })
			Switch(go, tab + "_Switcher", root => { W<UIButton>(root, tab + "_On"); W<UIButton>(root, tab + "_Off"); });
		part.uiScrollView = W<UIScrollView>(go, "ScrollView");
		part.grid = W<UIGrid>(part.uiScrollView.gameObject, "grid").gameObject;
		part.grid.AddComponent<UIPanel>();
		part.pageNum = W<UILabel>(go, "lbl_page");
		W<UIButton>(go, "btn_left").onClick.Add(new EventDelegate(part, "PageBack"));
		W<UIButton>(go, "btn_right").onClick.Add(new EventDelegate(part, "PageNext"));
		part.presentItem = Prefab.Template("prefab/parts_present_item", () =>
		{
			var plate = new GameObject("parts_present_item");
			var item = plate.AddComponent<PresentItemSet>();
			item.itemName = W<UILabel>(plate, "lbl_name");
			item.itemNum = W<UILabel>(plate, "lbl_num");
			item.itemComment = W<UILabel>(plate, "lbl_comment");
			item.itemLimit = W<UILabel>(plate, "lbl_limit");
			item.receiveButton = W<UIButton>(plate, "btn_receive");
			W<UILabel>(item.receiveButton.gameObject, "lbl_receive").text = "受け取る";
			item.receivedMark = Child(plate, "received");
			W<UILabel>(item.receivedMark, "lbl_received").text = "受取済";
			item.receivedMark.SetActive(false);
			return plate;
		});
		Prefab.Fill(part);
		return go;
	});

	/// <summary>A button with its label.</summary>
	static UIButton LabelledButton(GameObject parent, string name, params string[] labels)
	{
		var button = W<UIButton>(parent, name);
		foreach (string label in labels) W<UILabel>(button.gameObject, label);
		return button;
	}

	/// <summary>
	/// The gacha screen (Panel_Gacha, body "Panel_Gacya"): the tab template (Tab_Btn_01_Switcher, its tabs calling
	/// OnTab) in a scroll view with its arrows, the single and multi draw buttons of the free and the charge layouts,
	/// the point status, the level meter, the limit labels, and one showcase a kind of payment (accounting 0, 1, 2).
	/// </summary>
	static GameObject GachaPrefab() => Prefab.Template("prefab/Panel_Gacya", () =>
	{
		var go = new GameObject("Panel_Gacya");
		go.SetActive(false);
		var panel = go.AddComponent<Panel_Gacha>();
		var tabs = Child(go, "tabs");
		W<UISprite>(tabs, "Arrow_L");
		W<UISprite>(tabs, "Arrow_R");
		var scroll = W<UIScrollView>(tabs, "tab_scroll");
		EcoSet(panel, "tabScrollRoot", scroll);
		var template = Switch(W<UIGrid>(scroll.gameObject, "tab_grid").gameObject, "Tab_Btn_01_Switcher", root =>
		{
			LabelledButton(root, "Tab_Btn_01_On", "lbl_Tub01_txt");
			var off = LabelledButton(root, "Tab_Btn_01_Off", "lbl_Tub01_txt").gameObject.AddComponent<UIButtonMessage>();
			off.target = go;
			off.functionName = "OnTab";
		});
		EcoSet(panel, "baseTabBtnSwitcher", template.gameObject);
		panel._InfoGrid = template.transform.parent.GetComponent<UIGrid>();

		panel.gachaInfoRoot = W<UIWidget>(go, "gacha_info");
		var info = panel.gachaInfoRoot.gameObject;
		foreach (string label in new[] { "lbl_GacyaTitle_txt", "lbl_GacyaInfo_txt", "lbl_Lv" }) W<UILabel>(info, label);
		W<UISlider>(Child(Child(info, "meter"), "meter_bar"), "meter_slider");
		EcoSet(panel, "limit_label_1", W<UILabel>(info, "lbl_limit_1"));
		EcoSet(panel, "limit_label_2", W<UILabel>(info, "lbl_limit_2"));
		panel.statusGacyaPoint = W<UIWidget>(info, "status_point");
		W<UILabel>(panel.statusGacyaPoint.gameObject, "status_point_label");
		W<UILabel>(panel.statusGacyaPoint.gameObject, "status_point_value");
		var icon = W<UITexture>(panel.statusGacyaPoint.gameObject, "status_point_icon");
		icon.gameObject.AddComponent<DownloadImage>().texture = icon;
		panel.shopBtnWebView = LabelledButton(info, "btn_probability", "lbl_probability");
		W<UIButton>(info, "btn_Run_1");
		W<UIButton>(info, "btn_Run_2_10");
		W<UIButton>(info, "btn_L");
		W<UIButton>(info, "btn_R");

		Switch(go, "swt_Btn", root =>
		{
			var charge = Child(root, "Charge_Btn_Root");
			EcoSet(panel, "HighSingular", Child(charge, "HighSingular"));
			EcoSet(panel, "HighMultiple", Child(charge, "HighMultiple"));
			LabelledButton(EcoGet<GameObject>(panel, "HighSingular"), "btn_Charge_1", "lbl_ChargeBtn_1", "lbl_UseNum1");
			LabelledButton(EcoGet<GameObject>(panel, "HighMultiple"), "btn_charge_10", "lbl_ChargeBtn_10", "lbl_UseNum10");
			W<UITexture>(EcoGet<GameObject>(panel, "HighSingular"), "commodity_icon_charge1");
			W<UITexture>(EcoGet<GameObject>(panel, "HighMultiple"), "commodity_icon_charge10");
			var free = Child(root, "Free_Btn_Root");
			EcoSet(panel, "LowSingular", Child(free, "LowSingular"));
			EcoSet(panel, "LowMultiple", Child(free, "LowMultiple"));
			LabelledButton(EcoGet<GameObject>(panel, "LowSingular"), "btn_Free_1", "lbl_FreeBtn_1", "commodity_use_free1");
			LabelledButton(EcoGet<GameObject>(panel, "LowMultiple"), "btn_Free_10", "lbl_FreeBtn_10", "commodity_use_free10");
			W<UITexture>(EcoGet<GameObject>(panel, "LowSingular"), "commodity_icon_free1");
			W<UITexture>(EcoGet<GameObject>(panel, "LowMultiple"), "commodity_icon_free10");
		});

		// The showcases (gachaTopicList, indexed by m_gacha_term.accounting).
		var topics = new List<UIWidget>();
		for (int i = 0; i < 3; i++)
		{
			var topic = W<UIWidget>(go, "GacyaTopic_" + i);
			var showcase = topic.gameObject.AddComponent<GachaWeaponInfoUI>();
			showcase._WeaponStatus = Child(topic.gameObject, "weapon_status");
			foreach (string label in new[] { "lbl_MaxLv", "lbl_Cost", "lbl_ATK_Val_txt", "lbl_DEF_Val_txt", "lbl_MAT_Val_txt", "lbl_MDF_Val_txt" })
				W<UILabel>(showcase._WeaponStatus, label);
			showcase._StarSps = new UISprite[5];
			for (int s = 0; s < 5; s++) showcase._StarSps[s] = W<UISprite>(showcase._WeaponStatus, "spr_star_" + s);
			showcase._NewSp = W<UISprite>(topic.gameObject, "spr_new");
			var image = W<UITexture>(topic.gameObject, "GacyaTopic_Tex");
			showcase._GachaImage = showcase._systemImage = showcase._texImage = image.gameObject.AddComponent<DownloadImage>();
			showcase._GachaImage.texture = image;
			Switch(showcase._WeaponStatus, "GacyaTopicType_Switcher", root =>
			{
				foreach (string kind in new[] { "sword", "hat", "helmet", "armour", "clothes", "hammer", "lance" }) Child(root, kind);
			});
			Prefab.Fill(showcase);
			topics.Add(topic);
		}
		EcoSet(panel, "gachaTopicList", topics);
		panel.infoUI = topics[0].GetComponent<GachaWeaponInfoUI>();
		panel._GachaConfirmDialog = W<GachaConfirmDialog>(go, "GachaConfirmDialog");
		panel._GachaConfirmDialog._Panel_Gacha = panel;
		panel._GachaConfirmDialog.gameObject.SetActive(false);
		Prefab.Fill(panel._GachaConfirmDialog);
		Prefab.Fill(panel);
		go.SetActive(true);
		return go;
	});

	/// <summary>An effect prefab: its Animator on the root, or on its first child (the stage backgrounds).</summary>
	static GameObject FxRoot(string name, bool inChild)
	{
		var go = new GameObject(name);
		(inChild ? Child(go, name.Replace("_root", "")) : go).AddComponent<Animator>();
		return go;
	}

	/// <summary>
	/// The town's PanelSwitcher and its one screen, the draw's effect (Panel_GachaFx, opened by Panel_Gacha.OnGachaRun
	/// over the result it has opened): its panel, the screen-wide collider whose tap calls OnScreenBtn, the stage root the
	/// backgrounds go under, the card icon and the multi draw's card cover (the icon goes in its first child), and the
	/// multi draw's ring as its inspector sets it.
	/// </summary>
	static void GachaFxSwitcher(TownUIManager town)
	{
		var root = Child(town.gameObject, "PanelSwitcher");
		root.SetActive(false);
		var go = Child(root, "Panel_GachaFx");
		go.SetActive(false);
		go.AddComponent<UIPanel>();
		var fx = go.AddComponent<Panel_GachaFx>();
		var screen = W<UIButton>(go, "btn_screen");
		screen.onClick.Add(new EventDelegate(fx, nameof(Panel_GachaFx.OnScreenBtn)));
		fx._Collider = screen.GetComponent<BoxCollider>();
		fx._GachaStageFxRoot = Child(go, "GachaStageFxRoot");
		fx._CellPref = Prefab.Template("prefab/parts_equip_icon", () => EquipIcon(null, "parts_equip_icon").gameObject);
		fx._CardMultiCover = Prefab.Template("prefab/Panel_GachaFx/card_multi_cover", () =>
		{
			var cover = new GameObject("card_multi_cover");
			Child(cover, "card");
			return cover;
		});
		fx._MultiItemMiniScale = 0.6f;
		fx._MultiItemFallTime = 0.3f;
		fx._MultiItemMoveTimeSpan = 0.1f;
		fx._MultiItemMoveTime = 0.8f;
		fx._MultiItemFallTweenType = LeanTweenType.easeOutQuad;
		fx._MultiItemMoveTweenType = LeanTweenType.easeInOutQuad;
		fx._MultiItemPosRatio6More = new Vector2(300f, 150f);
		fx._MultiItemPosRatio5Less = new Vector2(250f, 120f);
		fx._MultiItemPosRatio2 = new Vector2(200f, 100f);
		Prefab.Fill(fx);
		var switcher = root.AddComponent<PanelSwitcher>();
		switcher._ViewControllers = new List<BaseViewController> { fx };
		root.SetActive(true);
	}

	/// <summary>The gacha result (Panel_GachaResult, body "KariUI_Panel_GachaResult"): its caption, the one-result or
	/// the list layout, the equip count.</summary>
	static GameObject GachaResultPrefab() => Prefab.Template("prefab/KariUI_Panel_GachaResult", () =>
	{
		var go = new GameObject("KariUI_Panel_GachaResult");
		go.SetActive(false);
		var result = go.AddComponent<Panel_GachaResult>();
		W<UILabel>(go, "LabelCaption");
		result._PossessionNumLbl = W<UILabel>(go, "lbl_possession");
		result._EquipNumOverLbl = W<UILabel>(go, "lbl_equip_over");
		result._EquipNumOverLbl.text = "装備の所持数が上限を超えたため、プレゼントボックスに送りました";
		Switch(go, "Swt_Result", root =>
		{
			var one = Child(root, "One_Result");
			W<UILabel>(one, "lbl_name");
			EquipIcon(one, "parts_equip_icon");
			IconScroll(root, "prefab/parts_equip_icon", () => EquipIcon(null, "parts_equip_icon").gameObject, columns: 5);
			// The list's area holds a ten-draw's two rows of five.
			root.transform.Find("scroll_view").GetComponent<UIPanel>().baseClipRegion = new Vector4(220f, 55f, 600f, 260f);
		});
		Prefab.Fill(result);
		go.SetActive(true);
		return go;
	});

	static void EcoSet(object target, string field, object value) =>
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);

	static T EcoGet<T>(object target, string field) =>
		(T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);

	/// <summary>The panel missions (parts_body_panel_mission_top): the set's big image, the grid the nine plates
	/// (parts_panel: its plate button spr_plate_01, its text, its clear stamp) go in, the complete reward icons, the
	/// complete effect and stamp.</summary>
	static GameObject PanelMissionPrefab() => Prefab.Template("prefab/parts_body_panel_mission_top", () =>
	{
		var go = new GameObject("parts_body_panel_mission_top");
		go.SetActive(false);
		var top = go.AddComponent<parts_body_panel_mission_top>();
		var image = W<UITexture>(go, "tex_panel_set");
		top.completeDownloadImage = image.gameObject.AddComponent<DownloadImage>();
		top.completeDownloadImage.texture = image;
		top.uiGrid = W<UIGrid>(go, "grid");
		top.completeEffectObject = Child(go, "complete_effect");
		top.completeEffectObject.SetActive(false);
		top.afterCompleteStampObject = W<UISprite>(go, "spr_complete_stamp").gameObject;
		top.afterCompleteStampObject.SetActive(false);
		top.partsPanelModel = Prefab.Template("prefab/parts_panel", () =>
		{
			var plate = new GameObject("parts_panel");
			var panel = plate.AddComponent<parts_panel>();
			W<UIButton>(plate, "spr_plate_01").gameObject.AddComponent<UISprite>();
			panel.panelLabel = W<UILabel>(Child(plate, "txt_root"), "lbl_panel");
			panel.clearStampObject = W<UISprite>(plate, "spr_clear_stamp").gameObject;
			panel.clearStampObject.SetActive(false);
			return Prefab.Fill(panel).gameObject;
		}).GetComponent<parts_panel>();
		top.missionTopCompleteReward = W<panel_mission_top_complete_reward>(go, "complete_reward");
		top.missionTopCompleteReward.rewardGrid = W<UIGrid>(top.missionTopCompleteReward.gameObject, "reward_grid");
		top.missionTopCompleteReward.rewardIconObject = Prefab.Template("prefab/panel_mission_reward_icon", () =>
		{
			var icon = new GameObject("panel_mission_reward_icon");
			var reward = icon.AddComponent<panel_mission_reward_icon>();
			reward.allIcon = TitleAllIcon(icon, "parts_all_icon");
			reward.getStamp = W<UISprite>(icon, "spr_get_stamp").gameObject;
			return icon;
		});
		Prefab.Fill(top);
		go.SetActive(true);
		return go;
	});

	/// <summary>The event's top (parts_body_event_New): points, medals and ranking on the left, the stamina and the time left
	/// (parts_stamina_info, parts_r_frame), the quest, lottery, ranking, exchange and help buttons, the banner and its arrows.</summary>
	static GameObject EventContent()
	{
		var go = new GameObject("parts_body_event_New");
		go.SetActive(false);
		SocialWidgets(go, "lbl_lanking", "lbl_point", "lbl_medal_title", "lbl_medal", "tex_medal", "lbl_quest", "lbl_Lanking", "btn_Lanking",
			"lbl_Exchenge", "btn_Exchenge", "btn_Help", "btn_L", "btn_R", "swt_Gatya=btn_Gatya|close_Gatya", "swt_Quest=btn_Quest|close_Quest");
		SocialPart<parts_r_frame>(go, "parts_r_frame", null, "lbl_sub_title_R");
		var stamina = SocialPart<parts_stamina_info>(go, "parts_stamina_info", inner => W<UISlider>(inner, "meter_slider"),
			"lbl_heal_title", "lbl_heal", "lbl_stamina", "lbl_time_count");
		var banner = W<UITexture>(go, "banner");
		var image = banner.gameObject.AddComponent<DownloadImage>();
		image.texture = banner;
		var bannerImage = banner.gameObject.AddComponent<BannerImage>();
		bannerImage._Image = image;
		var gacha = W<UITexture>(go.transform.Find("swt_Gatya/btn_Gatya").gameObject, "tex_Gatya");
		var part = go.AddComponent<parts_body_event_New>();
		part._parts_stamina_info = stamina;
		part._BannerImage = bannerImage;
		part._GachaButtonImage = gacha.gameObject.AddComponent<DownloadImage>();
		part._GachaButtonImage.texture = gacha;
		Prefab.Fill(part);
		go.SetActive(true);
		return go;
	}

	/// <summary>The panel mission dialog's body (dialog_body_panelmission_info): title, texts, stamps and reward icons.</summary>
	static GameObject PanelMissionDialogPrefab() => Prefab.Template("prefab/dialog_body_panelmission_info", () =>
	{
		var go = new GameObject("dialog_body_panelmission_info");
		var info = go.AddComponent<dialog_body_panelmission_info>();
		info.panelClearStamp = W<UISprite>(go, "spr_clear_stamp").gameObject;
		info.panelFullCompleteStamp = W<UISprite>(go, "spr_complete_stamp").gameObject;
		info.panelTitle = W<UILabel>(go, "lbl_title");
		info.panelSelectText = W<UILabel>(go, "lbl_select");
		info.panelSelectFooterText = W<UILabel>(go, "lbl_select_footer");
		info.panelCompleteText = W<UILabel>(go, "lbl_complete");
		info.panelCompleteFooterText = W<UILabel>(go, "lbl_complete_footer");
		info.rewardTitle = W<UILabel>(go, "lbl_reward_title");
		info.rewardGrid = W<UIGrid>(go, "reward_grid");
		info.partsAllIcon = TitleAllIcon(go, "parts_all_icon");
		return Prefab.Fill(info).gameObject;
	});

	/// <summary>A commodity icon (parts_all_icon) that also shows an equip (its parts_equip_icon under the equip kind).</summary>
	static parts_all_icon RewardIcon(GameObject parent, string name)
	{
		var icon = TitleAllIcon(parent, name);
		EquipIcon(icon.transform.Find("swt_icon/equip").gameObject, "parts_equip_icon");
		icon.SetList();
		icon.SetDic();
		return icon;
	}

	/// <summary>
	/// The reward screen (parts_body_reward; the event's medal exchange in its event_medal_reward mode): the frames, the
	/// help box, the rank/point tabs, the two info lines (the medals held), and the plate list: each plate
	/// (parts_reward_plate) with its frame, its title (the medals it costs and the exchanges made), seven reward icons,
	/// the exchange button and the "got" stamp.
	/// </summary>
	static GameObject RewardContent() => Part<parts_body_reward>(null, "parts_body_reward", body =>
	{
		Part<parts_r_frame>(body, "parts_r_frame", null, "lbl_sub_title_R");
		Part<parts_l_frame>(body, "parts_l_frame", null, "lbl_sub_title_L");
		Part<parts_box>(body, "parts_box", null, "lbl_contribute_L");
		Part<parts_reward_l_contribute_check_button>(body, "parts_reward_l_contribute_check_button", tabs =>
		{
			// The rank and point tabs light one at a time.
			var toggles = new[] { tabs.transform.Find("btn_lank").gameObject.AddComponent<ObderelUIToggleButtonColorState>(),
				tabs.transform.Find("btn_point").gameObject.AddComponent<ObderelUIToggleButtonColorState>() };
			foreach (var toggle in toggles) toggle.others = toggles;
		}, "btn_lank", "btn_point");
		for (int i = 0; i < 2; i++)
			Part<parts_reward_l_info>(body, "parts_reward_l_info_" + i, null, "lbl_medal_title", "lbl_medal", "lbl_medal_type", "spr_medal_icon:texture");
		Part<parts_reward_plate_list>(body, "parts_reward_plate_list", list =>
		{
			foreach (string popup in new[] { "equip", "item", "material", "skill" })
				Child(list, "parts_" + popup + "_small_description");
			list.transform.Find("parts_equip_small_description").gameObject.AddComponent<parts_equip_small_description>();
			list.transform.Find("parts_item_small_description").gameObject.AddComponent<parts_item_small_description>();
			list.transform.Find("parts_material_small_description").gameObject.AddComponent<parts_material_small_description>();
			Child(list.transform.Find("parts_skill_small_description").gameObject, "parts_skill_info").AddComponent<parts_skill_info>();
			list.transform.Find("parts_skill_small_description").gameObject.AddComponent<parts_skill_small_description>().SetList();
			var view = Child(list, "scroll_view");
			view.AddComponent<UIPanel>();
			var scroll = view.AddComponent<UIScrollView>();
			scroll.movement = UIScrollView.Movement.Vertical;
			var controller = Child(view, "scr_reward_plate");
			controller.SetActive(false);
			var c = controller.AddComponent<NewScrollController>();
			c._ScrollElement = Prefab.Template("prefab/parts_reward_plate", RewardPlate);
			c._UIPanel = view.GetComponent<UIPanel>();
			c._UIScrollView = scroll;
			c._YInter = -130f;
			Prefab.Fill(c);
			controller.SetActive(true);
		});
	}).gameObject;

	static GameObject RewardPlate() => Part<parts_reward_plate>(null, "parts_reward_plate", plate =>
	{
		Widgets(plate, "swt_flame=flame_Gold|flame_Shilver|flame_Other", "swt_title=exchange|rank|contribute", "btn_exchenge", "get_stamp:sprite");
		var title = Part<parts_reward_plate_title_exchange>(plate.transform.Find("swt_title/exchange").gameObject, "parts_reward_plate_title_exchange", null,
			"swt_color=flame_gold|flame_shilver|flame_bronze", "lbl_ex_gold", "lbl_ex_shilver", "lbl_ex_bronze", "swt_limit=lbl_num|lbl_no_limit");
		foreach (string limit in new[] { "lbl_num", "lbl_no_limit" }) title.transform.Find("swt_limit/" + limit).gameObject.AddComponent<UILabel>();
		title.SetList();
		// The ranking screens' reward modes (parts_ranking_l_event, parts_ranking_l_contribute): the rank or points title.
		Part<parts_reward_plate_title_rank>(plate.transform.Find("swt_title/rank").gameObject, "parts_reward_plate_title_rank", null,
			"swt_color=flame_gold|flame_shilver|flame_bronze", "lbl_lank_gold", "lbl_lank_shilver", "lbl_lank_bronze");
		Part<parts_reward_plate_title_contribute>(plate.transform.Find("swt_title/contribute").gameObject, "parts_reward_plate_title_contribute", null,
			"swt_color=flame_gold|flame_shilver|flame_bronze", "lbl_cont_gold", "lbl_cont_shilver", "lbl_cont_bronze");
		for (int i = 0; i < 7; i++) RewardIcon(plate, "parts_all_icon_" + i);
	}).gameObject;

	/// <summary>The medal exchange's confirmation (dialog_body_medal_exchange_confirm): the message, the exchanges left,
	/// the grid of six reward icons.</summary>
	static GameObject MedalExchangeConfirm() => Part<dialog_body_medal_exchange_confirm>(null, "dialog_body_medal_exchange_confirm", go =>
	{
		var grid = Child(go, "grid");
		grid.AddComponent<UIGrid>();
		for (int i = 0; i < 6; i++) RewardIcon(grid, "parts_all_icon_" + i);
	}, "lbl_exchange_message", "lbl_exchange_remain").gameObject;

	/// <summary>The gacha's bonus dialog (dialog_body_gacha_OMAKE): its text naming the gacha, eight icons in their grid.</summary>
	static GameObject GachaBonusDialog() => Part<dialog_body_gacha_OMAKE>(null, "dialog_body_gacha_OMAKE", go =>
	{
		go.transform.Find("lbl_txt").GetComponent<UILabel>().text = "<gacha_thaeme>のおまけ";
		var grid = Child(go, "W_GetOMAKE_Grid");
		grid.AddComponent<UIGrid>();
		for (int i = 1; i <= 8; i++) RewardIcon(grid, "parts_all_icon_" + i);
	}, "lbl_txt").gameObject;
}
