// The host's part for quests: what BattleMapScene and BattleScene hold (the scene's root controller, the
// singletons its scripts reach, the map's camera, the UI root with the virtual pad), the map's menu dialog and the
// quest's result, the battle's result (PanelNewResult, set on BattleStage as its root is made), the quest select the
// town opens (UIAreaQuestSelect with its area and quest lists; the departure dialogs of scenario, event and arena
// quests, the event's "no stamina" and recovery dialogs), and the
// prefabs the map loads: the map backgrounds (each holds the map's symbols, one EnemySymbol per m_quest_map_symbol
// row of the map's symbol pattern), the symbols' art and the stage effects.
using UnityEngine;

public static partial class Boot
{
	/// <summary>The stage effects StageEffectController plays by name (its inspector's list); "BattleMessage" shows an enemy
	/// skill's name.</summary>
	static readonly string[] StageEffects = { "Quest_start", "Quest_fail", "14_Panel_Quest_clear_fx_02", "parts_NextRound_fx", "Battle_start", "BattleMessage" };

	static partial void RegisterQuest()
	{
		RegisterPlayer();
		Scene("BattleMapScene", () =>
		{
			QuestCamera();
			QuestSceneCommon();
			Root<FreeQuestManager>();
			// The smoke a symbol comes out in and goes in once beaten (EnemySymbol.UpdateRun/HideSymbol), each with its animator.
			var smoke = new GameObject("SymbolEffectPools");
			smoke.SetActive(false);
			foreach (string effect in new[] { "appearance_effect", "vanish_effect" })
				EffectPool(smoke, effect, () => { var go = new GameObject(effect); go.AddComponent<Animator>(); return go; });
			smoke.SetActive(true);
			QuestRoot<BattleMapScene>(map =>
			{
				// The symbols are the map background's; the result panel shows once the quest is cleared.
				Object.DestroyImmediate(map.enemySymbol.gameObject);
				map.enemySymbol = null;
				Object.DestroyImmediate(map._ResultPanel.gameObject);
				map._ResultPanel = QuestResultPanel(map.gameObject);
				map.btn_menu.gameObject.AddComponent<BoxCollider>();
				// The mark over the quest's target symbol (EnemySymbol copies it and links it to the symbol).
				map._TargetIcon.AddComponent<LinkUIToWorld>();
			});
			// The map's menu (DialogManager.OpenBattleMapMenu): the shop, close and retire buttons its inspector binds.
			TownDialog("prefab/dialog_body_battle_map_menu", () =>
			{
				var go = new GameObject("dialog_body_battle_map_menu");
				go.SetActive(false);
				var menu = go.AddComponent<dialog_body_battle_map_menu>();
				Tap(Child(go, "btn_shop"), menu, nameof(dialog_body_battle_map_menu.OnClickGoToShop));
				Tap(Child(go, "btn_close_menu"), menu, nameof(dialog_body_battle_map_menu.OnClickCloseMenu));
				Tap(Child(go, "btn_retire"), menu, nameof(dialog_body_battle_map_menu.OnClickRetire));
				Prefab.Fill(menu);
				go.SetActive(true);
				return go;
			});
			// A symbol met with no core stones (DialogManager.OpenNoCoreStoneBattleAlart): the buy button and the battle's start.
			TownDialog("prefab/dialog_body_NoCoreStoneBattleAlart", () => QuestPart<dialog_body_NoCoreStoneBattleAlart>("dialog_body_NoCoreStoneBattleAlart", "btn_back", "btn_ok"));
		});

		// The quest select (fukidashi_root.OpenScenarioQuest and the other counters open it): the world map, the area list
		// and the quest list, and the departure dialog its exec button asks with.
		TownBodies.Add(town =>
		{
			var select = TownBody<UIAreaQuestSelect>(town, Body<Body_AreaSelect>(AreaSelectPrefab()), Body<Body_QuestSelect>(QuestSelectPrefab()));
			// The bodies that open once and stay (UIBody.Open compares by name): the area and quest lists are this screen's;
			// the others are filled in where no screen of their own sets them.
			var bodies = Object.FindObjectOfType<UIBodySet>();
			if (bodies == null)
			{
				var set = Child(town.gameObject, "UIBodySet");
				set.SetActive(false);
				bodies = set.AddComponent<UIBodySet>();
				bodies.Area = select.GetComponentInChildren<Body_AreaSelect>(true);
				bodies.Quest = select.GetComponentInChildren<Body_QuestSelect>(true);
				Prefab.Fill(bodies);
				set.SetActive(true);
			}
			bodies.Area = select.GetComponentInChildren<Body_AreaSelect>(true);
			bodies.Quest = select.GetComponentInChildren<Body_QuestSelect>(true);
			// The world map: one area symbol per location, named by its id.
			select.areaSymbol = new[] { Child(select.worldMap, "1") };
			// The town's bubbles open this screen (their inspector reference).
			var bubbles = town._FukidashiRoot.GetComponent<fukidashi_root>();
			if (bubbles._UIAreaQuestSelect != null) Object.DestroyImmediate(bubbles._UIAreaQuestSelect.gameObject);
			bubbles._UIAreaQuestSelect = select;
			// The scenario quests' help, shown the first time the area list opens.
			TownDialog("prefab/dialog_body_ScenarioQuest_Help", () => QuestPart<dialog_body_ScenarioQuest_Help>("dialog_body_ScenarioQuest_Help"));
			TownDialog("prefab/dialog_body_departure", () => QuestPart<dialog_body_departure>("dialog_body_departure", "lbl_AreaName", "lbl_QuestName"));
			// An arena quest's departure: the tickets it takes, held before and after.
			TownDialog("prefab/dialog_body_arena_departure", () => QuestPart<dialog_body_arena_departure>("dialog_body_arena_departure",
				"lbl_use_ticket", "lbl_AreaName", "lbl_QuestName", "lbl_PlayerTicket", "lbl_UseTicket"));
			// An event quest's departure (the stamina it spends), the "no stamina" choice and the recovery's confirmation, each
			// with the event's stamina (parts_stamina_info).
			TownDialog("prefab/dialog_body_event_departure", () => StaminaDialog<dialog_body_event_departure>("dialog_body_event_departure", null, "lbl_use_stamina", "lbl_AreaName", "lbl_QuestName"));
			TownDialog("prefab/dialog_body_nostamina", () => StaminaDialog<dialog_body_nostamina>("dialog_body_nostamina", null, "btn_back", "btn_ok_self", "btn_ok_item"));
			TownDialog("prefab/dialog_body_cure_stamina", () => StaminaDialog<dialog_body_cure_stamina>("dialog_body_cure_stamina", go =>
			{
				Child(go, "Sprite").AddComponent<UISprite>();
				TitleAllIcon(go, "parts_all_icon");
			}, "lbl_txt", "lbl_Title_CoreStoneValue"));
		});

		// The map backgrounds (BackgroundManager.CreateBackground: "Bg/<a>_<b>/<name>" in the bundle prefab_<a>_<b>), with their symbols.
		MapBackground("bg_forest_map_1", 1, 2);
		foreach (string symbol in new[] { "jellyfish_symbol", "jellyking_symbol" })
			Resources.RegisterPrefab(symbol, () => { var go = new GameObject(symbol); go.AddComponent<SpriteRenderer>(); return go; });
		Resources.RegisterPrefab("LocalData/BattleMapScene/symbol_parts", () =>
		{
			var go = new GameObject("symbol_parts");
			foreach (string name in new[] { "txt_ok", "txt_full", "Map_Signal_Rare", "Map_Signal_Help", "fx" }) Child(go, name);
			return go;
		});
		foreach (string effect in StageEffects)
			Resources.RegisterPrefab("StageEffect/" + effect, () =>
			{
				var go = new GameObject(effect);
				Child(go, "label").AddComponent<UILabel>();
				LocationIcons(go);
				go.AddComponent<Animator>();
				return go;
			});
	}

	/// <summary>
	/// A screen part: one child per named widget (lbl_ labels, spr_ sprites, btn_ and swt_ buttons, meter_ sliders), the
	/// part's script on the root with its references filled and its widgets collected.
	/// </summary>
	static GameObject QuestPart<T>(string name, params string[] widgets) where T : Component
	{
		var go = new GameObject(name);
		foreach (string widget in widgets) QuestWidget(go, widget);
		Prefab.Fill(go.AddComponent<T>());
		return go;
	}

	/// <summary>An event or arena quest's plate: what it spends, its background a switcher (selected or not).</summary>
	static GameObject SwitchPlate<T>(string name, string spends) where T : Component
	{
		var go = new GameObject(name);
		var bg = QuestWidget(go, "swt_bg");
		var root = bg.AddComponent<SwitcherRoot>();
		foreach (string option in new[] { "spr_bg", "spr_bg_selected" })
		{
			var s = QuestWidget(bg, option).AddComponent<Switcher>();
			s._Root = root;
			root._SwitcherList.Add(s);
		}
		foreach (string widget in new[] { "lbl_area_name", "lbl_lv", spends, "spr_complete", "spr_new" }) QuestWidget(go, widget);
		Prefab.Fill(go.AddComponent<T>());
		return go;
	}

	/// <summary>A dialog body with the event's stamina (its parts_stamina_info part) among its widgets.</summary>
	static GameObject StaminaDialog<T>(string name, System.Action<GameObject> more, params string[] widgets) where T : Component
	{
		var go = new GameObject(name);
		foreach (string widget in widgets) QuestWidget(go, widget);
		StaminaInfo(go);
		more?.Invoke(go);
		Prefab.Fill(go.AddComponent<T>());
		return go;
	}

	static parts_stamina_info StaminaInfo(GameObject parent) =>
		SubPart<parts_stamina_info>(parent, "parts_stamina_info", "lbl_heal", "lbl_heal_title", "lbl_stamina", "lbl_time_count", "meter_slider");

	static GameObject QuestWidget(GameObject parent, string name)
	{
		var go = Child(parent, name);
		if (name.StartsWith("lbl_")) go.AddComponent<UILabel>();
		else if (name.StartsWith("spr_")) go.AddComponent<UISprite>();
		else if (name.StartsWith("meter_")) go.AddComponent<UISlider>();
		else if (name.StartsWith("btn_") || name.StartsWith("swt_")) { go.AddComponent<BoxCollider>(); go.AddComponent<UIButton>(); }
		return go;
	}

	/// <summary>A child part of a screen part (found by GetComponentInChildren or by its name).</summary>
	static T SubPart<T>(GameObject parent, string name, params string[] widgets) where T : Component
	{
		var go = QuestPart<T>(name, widgets);
		go.transform.SetParent(parent.transform, false);
		return go.GetComponent<T>();
	}

	/// <summary>A list under its scroll view (UIPanel + UIScrollView): the ScrollController with its grid, making one
	/// element prefab a row.</summary>
	static UIPanel QuestList(GameObject parent, string name, GameObject element)
	{
		var view = Child(Child(parent, name + "_root"), name + "_view");
		view.AddComponent<UIPanel>();
		view.AddComponent<UIScrollView>();
		var list = Child(view, name);
		list.AddComponent<UIGrid>();
		list.AddComponent<ScrollController>()._ScrollElement = element;
		return view.GetComponent<UIPanel>();
	}

	/// <summary>An arena quest's description: its name and story, the tickets it takes.</summary>
	static readonly string[] ArenaDescription = { "lbl_quest_name", "lbl_quest_story", "lbl_ticket" };

	static readonly string[] QuestPlate = { "swt_bg", "lbl_area_name", "lbl_lv", "lbl_1", "lbl_By", "lbl_Minutes", "spr_bg", "spr_bg_selected", "spr_complete", "spr_new" };

	/// <summary>The area list: its plates (parts_area), the normal/hard switch, the area descriptions and the metal notice.</summary>
	static GameObject AreaSelectPrefab() => Prefab.Template("prefab/parts_body_area_select", () =>
	{
		var go = new GameObject("parts_body_area_select");
		var area = go.AddComponent<parts_body_area_select>();
		var plate = Prefab.Template("prefab/parts_area", () => QuestPart<parts_area>("parts_area", QuestPlate));
		area.uiPanel = QuestList(go, "scr_area_select", plate);
		area.area_description = SubPart<parts_area_description>(go, "parts_area_description", "lbl_area_name", "lbl_location_name", "lbl_story");
		area.arena_description = SubPart<parts_arena_description>(go, "parts_arena_description", ArenaDescription);
		area.normalHardWidget = Child(go, "normal_hard").AddComponent<UIWidget>();
		area.difficultButtons = Child(go, "difficult_buttons");
		foreach (var (root, options) in new[] { ("btn_normal_root", new[] { "btn_normal_on", "btn_normal_off" }), ("btn_hard_root", new[] { "btn_hard_on", "btn_hard_off", "btn_hard_No" }) })
		{
			var switcher = Child(area.difficultButtons, root).AddComponent<SwitcherRoot>();
			foreach (string option in options)
			{
				var s = QuestWidget(switcher.gameObject, option).AddComponent<Switcher>();
				s._Root = switcher;
				switcher._SwitcherList.Add(s);
			}
		}
		SubPart<parts_metal_coming>(go, "parts_metal_coming", "lbl_Red");
		Prefab.Fill(area);
		return go;
	});

	/// <summary>The quest list: its plates (parts_quest, and the event and arena plates), and the descriptions of each kind.</summary>
	static GameObject QuestSelectPrefab() => Prefab.Template("prefab/parts_body_quest_select", () =>
	{
		var go = new GameObject("parts_body_quest_select");
		var quest = go.AddComponent<parts_body_quest_select>();
		// A quest's plate, with three icons for the rewards parts_quest shows on it.
		quest.parts_quest = Prefab.Template("prefab/parts_quest", () =>
		{
			var plate = QuestPart<parts_quest>("parts_quest", QuestPlate);
			for (int i = 1; i <= 3; i++) ResultIcon(plate, "parts_all_icon_" + i);
			plate.GetComponent<parts_quest>().SetList();
			return plate;
		});
		quest.parts_event_queust = Prefab.Template("prefab/parts_event_quest", () => SwitchPlate<parts_event_quest>("parts_event_quest", "lbl_stamina"));
		quest.parts_arena_quest = Prefab.Template("prefab/parts_arena_quest", () => SwitchPlate<parts_arena_quest>("parts_arena_quest", "lbl_use_ticket"));
		quest.uiPanel = QuestList(go, "scr_quest", quest.parts_quest);
		// A column of plates (the cell height the code sets) in a view that holds the first four (the tutorial's quests) where
		// the grid lays them: a plate out of view is turned off (ScrollElement), which stops its reward icons' filling.
		quest.uiPanel.baseClipRegion = new Vector4(0f, -240f, 600f, 640f);
		quest.uiPanel.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		quest.uiPanel.GetComponentInChildren<UIGrid>(true).arrangement = UIGrid.Arrangement.Vertical;
		SubPart<parts_quest_description>(go, "parts_quest_description", "lbl_quest_name", "lbl_quest_story");
		SubPart<parts_arena_description>(go, "parts_arena_description", ArenaDescription);
		SubPart<parts_mission_description>(go, "parts_mission_description").gameObject.AddComponent<UIWidget>();
		var stamina = SubPart<parts_stamina_description>(go, "parts_stamina_description", "lbl_quest_name", "lbl_quest_story");
		StaminaInfo(stamina.gameObject);
		Prefab.Fill(quest);
		return go;
	});

	/// <summary>A scene root whose references are filled, then set up before it wakes.</summary>
	static T QuestRoot<T>(System.Action<T> setUp) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T component = Prefab.Fill(go.AddComponent<T>());
		setUp(component);
		// The battle's result (its inspector reference; Prefab.Fill left a blank there).
		if (component is BattleStage stage)
		{
			// The battle's timer and the continue countdown each sit in a frame of their own (a widget: PlayerCharacter reads
			// the timer's), which the report and the retire hide (their labels' parents), not the stage.
			foreach (var label in new[] { stage._Timer, stage.continueTimerLabel })
				label.transform.SetParent(Child(go, label.name + "_frame").AddComponent<UIWidget>().transform, false);
			Object.DestroyImmediate(stage.panelResultNewUI);
			stage.panelResultNewUI = BattleResultPanel(go);
		}
		go.SetActive(true);
		return component;
	}

	/// <summary>
	/// The battle's result (PanelNewResult, shown once the battle is won): its first panel (PanelResult01: the coins, exp and
	/// contribution won, the level and its gauge, five drop icons each over its box, the dropped equip's popup; the whole panel
	/// the button to the next), its second (PanelResult03: each weapon kind's skill level and gauge), the damage contest's
	/// panel and the countdown that presses on by itself.
	/// </summary>
	static GameObject BattleResultPanel(GameObject parent)
	{
		var go = new GameObject("panelResultNewUI");
		go.SetActive(false);
		go.transform.SetParent(parent.transform, false);
		var result = go.AddComponent<PanelNewResult>();
		GameObject Panel(string name)
		{
			var panel = Child(go, name);
			panel.AddComponent<UIPanel>();
			panel.AddComponent<BoxCollider>();
			return panel;
		}
		result.panelResult1 = Panel("Result_Battle01_root");
		result.panelResult1.AddComponent<UIButton>();
		result.panel1Panel = result.panelResult1.GetComponent<UIPanel>();
		result.panel1Widget = result.panelResult1.AddComponent<UIWidget>();
		var first = result.panelResult1;
		var drops = Child(first, "DropCardGrid");
		drops.AddComponent<UIGrid>();
		var boxes = new GameObject[5];
		var tickets = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			var icon = ResultIcon(drops, "parts_all_icon_" + i);
			Prefab.Fill(Child(icon.gameObject, "parts_swt_DropBoxResult").AddComponent<Parts_swt_DropBoxResult>());
			boxes[i] = Child(first, "dropBoxEffect_" + i);
			tickets[i] = Child(first, "ticketFxDrop_" + i);
		}
		EquipPopupOfResult(first);
		var one = first.AddComponent<PanelResult01>();
		one.panelNewResult = result;
		one.panel01ButtonCollider = first.GetComponent<BoxCollider>();
		one.DropCardGrid = drops;
		one.dropBoxEffectList = boxes;
		one.ticketFxDrop = tickets;
		result.panelResult1Class = Prefab.Fill(one);
		// Its cameras are the scene's (the main camera taken when none is set).
		Object.DestroyImmediate(one.mainCamera.gameObject);
		Object.DestroyImmediate(one.uiCamera.gameObject);
		one.mainCamera = null;
		one.uiCamera = null;
		result.panelResult3 = Panel("panelResult3");
		result.panel3Panel = result.panelResult3.GetComponent<UIPanel>();
		var three = result.panelResult3.AddComponent<PanelResult03>();
		three.panelNewResult = result;
		Prefab.Fill(three);
		result.panelDamageContest = Panel("panelDamageContest");
		result.panelDamageContestPanel = result.panelDamageContest.GetComponent<UIPanel>();
		result.timer = Child(go, "timer");
		result.timerLabel = Child(result.timer, "timerLabel").AddComponent<UILabel>();
		return go;
	}

	/// <summary>What the map and the battle scenes both hold: the Photon manager (each scene that joins a room holds its own, as
	/// the town does), the UI root with the virtual pad (as the town holds it), the stage effects, the character list.</summary>
	static void QuestSceneCommon()
	{
		Root<PhotonManager>();
		var uiRoot = new GameObject("UI Root");
		uiRoot.AddComponent<UIRoot>();
		TownPad(uiRoot);
		QuestRoot<StageEffectController>(effects => effects._TextStageEffectPrefabList = new TextAsset(string.Join("\n", StageEffects)));
		Root<BattleCharacterList>();
	}

	/// <summary>
	/// The quest's result on the map (Panel_QuestNewResult2, shown once the quest is cleared; it wakes then): the quest's name,
	/// the gold and exp won (normal or event status), the level and its gauge, five icons for the other rewards, the first-clear
	/// frame with its two icons, the dropped equip's popup, and the whole panel as the button that leads back to the town.
	/// </summary>
	static Panel_QuestNewResult2 QuestResultPanel(GameObject parent)
	{
		var go = new GameObject("_ResultPanel");
		go.SetActive(false);
		go.transform.SetParent(parent.transform, false);
		go.AddComponent<UIPanel>();
		const string normal = "swt_Status/Status_Normal/", ev = "swt_Status/Status_Event/";
		Widgets(go, "swt_Status=Status_Normal|Status_Event", "Label_QuestName:label", "Label_lvVal:label", "Result_Quest01_root:btn_");
		foreach (string label in new[] { normal + "Label_GoldValue", normal + "Label_ExpValue", ev + "Label_GoldValue_event", ev + "Label_ExpValue_event", ev + "Label_PointValue_", ev + "Label_MedalValue" })
			TownPath(go, label).AddComponent<UILabel>();
		TownPath(go, ev + "icon_Medal").AddComponent<UITexture>();
		Child(go, "meter_slider").AddComponent<UISlider>();
		var drops = Child(go, "DropCardList");
		drops.AddComponent<UIGrid>();
		for (int i = 1; i <= 5; i++) ResultIcon(drops, "parts_all_icon_" + i);
		var first = Child(go, "Panel_First_ClearFlame_Root");
		first.SetActive(false);
		first.AddComponent<UIPanel>();
		first.AddComponent<Animator>();
		for (int i = 1; i <= 2; i++) ResultIcon(first, "parts_all_icon_" + i);
		Prefab.Fill(first.AddComponent<FirstClearEffect>());
		first.SetActive(true);
		EquipPopupOfResult(go);
		var panel = go.AddComponent<Panel_QuestNewResult2>();
		panel.resultPanel = go.GetComponent<UIPanel>();
		panel.resultPanelCollider = go.transform.Find("Result_Quest01_root").GetComponent<BoxCollider>();
		return Prefab.Fill(panel);
	}

	/// <summary>A result's popup of a got equip (its name, level and about).</summary>
	static void EquipPopupOfResult(GameObject parent) => Part<parts_battleresult_equip_description>(parent, "parts_battleresult_equip_description", popup =>
		Part<parts_battleresult_equip_info>(popup, "parts_battleresult_equip_info", null, "lbl_skill_name", "lbl_lv_val", "lbl_skill_type", "lbl_description"));

	/// <summary>A reward icon (parts_all_icon) that shows an equip, a soul or a material.</summary>
	static parts_all_icon ResultIcon(GameObject parent, string name)
	{
		var icon = TitleAllIcon(parent, name);
		EquipIcon(icon.transform.Find("swt_icon/equip").gameObject, "parts_equip_icon");
		SkillIcon(icon.transform.Find("swt_icon/skill").gameObject, "parts_skill_icon");
		MaterialIcon(icon.transform.Find("swt_icon/material").gameObject, "parts_material_icon");
		icon.SetList();
		icon.SetDic();
		return icon;
	}

	/// <summary>The location icon (locationIconList: its switcher root of that name, one option a m_quest_location row).</summary>
	static locationIconList LocationIcons(GameObject parent)
	{
		var go = Child(parent, "location");
		var root = Child(go, "locationIconList").AddComponent<SwitcherRoot>();
		var icon = QuestWidget(root.gameObject, "1").AddComponent<Switcher>();
		icon._Root = root;
		root._SwitcherList.Add(icon);
		return Prefab.Fill(go.AddComponent<locationIconList>());
	}

	/// <summary>The main camera with the CameraController the map and the battle follow the player with.</summary>
	static void QuestCamera()
	{
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.AddComponent<Camera>();
		go.SetActive(false);
		Prefab.Fill(go.AddComponent<CameraController>());
		go.SetActive(true);
	}

	/// <summary>A background's BackgroundInfo with the area the characters stay in, and the ground the player walks on
	/// (PlayerMoveAction keeps the player where the GROUND layer is under it): a map's or the town's.</summary>
	static void Ground(GameObject background)
	{
		var ground = Child(background, "ground");
		ground.layer = Constants.LAYER_GROUND;
		ground.AddComponent<BoxCollider2D>().size = new Vector2(40f, 8f);
		Prefab.Fill(background.AddComponent<BackgroundInfo>())._MovableAreaCollider.size = new Vector2(40f, 8f);
	}

	/// <summary>A map background: its BackgroundInfo, and a BattleMapPosInfo holding the map's symbols (EnemySymbol._SymbolId =
	/// the row's symbol_no), placed in a row to the right of the start point.</summary>
	static void MapBackground(string name, params int[] symbols)
	{
		string[] parts = name.Split('_');
		Resources.RegisterPrefab("Bg/" + parts[0] + "_" + parts[1] + "/" + name, () =>
		{
			var go = new GameObject(name);
			Ground(go);
			var info = Child(go, "BattleMapPosInfo");
			for (int i = 0; i < symbols.Length; i++)
			{
				var symbol = Child(info, "symbol_" + symbols[i]);
				symbol.transform.localPosition = new Vector3(4f * (i + 1), 0f, 0f);
				symbol.AddComponent<BoxCollider>();
				// Its two hit boxes, one each side (the player met it from one and comes out of a won battle on the other, past
				// the distance the encounter starts within).
				foreach (float side in new[] { -1.5f, 1.5f })
				{
					var box = Child(symbol, "hitbox" + (side < 0 ? 0 : 1));
					box.transform.localPosition = new Vector3(side, 0f, 0f);
					box.AddComponent<EnemySymbolHitBox>()._Rect = new Rect(0f, 0f, 2f, 8f);
				}
				var enemy = symbol.AddComponent<EnemySymbol>();
				enemy._SymbolId = symbols[i];
				enemy._Radius = 1f;
			}
			info.AddComponent<BattleMapPosInfo>();
			return go;
		});
	}
}
