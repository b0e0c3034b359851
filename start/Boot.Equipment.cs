// The host's part for the equipment screens the town menu opens: each body manager (UINewEquipChange, …) under the
// town UI manager with its body, and the content prefab the body instantiates on Open, built as the screen parts
// look it up: each part a child under the name GetParts asks for, holding its named widgets (lbl_* labels, spr_*
// sprites, tex_* textures, btn_* buttons, sld_* sliders, swt_* switchers, scr_icon the scroll list) under the names the part's dictionaries key them by.
using System;
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterEquipment()
	{
		TownBodies.Add(ui =>
		{
			// The icon lists lay their elements out by the UI root's scale (UIRootScale, on the root the town UI is under).
			var root = ui.GetComponentInParent<UIRoot>();
			if (root != null && UnityEngine.Object.FindObjectOfType<UIRootScale>() == null) root.gameObject.AddComponent<UIRootScale>()._UIRoot = root;
			BodyManager<UINewEquipChange, Body_NewEquipChange>(ui, "Body_NewEquipChange", EquipChangeContent);
			BodyManager<UIEquipPowerUp, Body_EquipPowerUp>(ui, "Body_EquipPowerUp", PowerUpContent);
			BodyManager<UINewMaterialSell, Body_NewMaterialSell>(ui, "Body_NewMaterialSell", MaterialSellContent);
			BodyManager<UIDecomposition, Body_Decomposition>(ui, "Body_Decomposition", DecompositionContent);
			BodyManager<UIEquipEvolution, Body_Evolution>(ui, "Body_Evolution", EvolutionContent);
			BodyManager<UINewSkillSet, Body_NewSkillSet>(ui, "Body_NewSkillSet", SkillSetContent);
			BodyManager<UIAvatarChange, Body_AvatarChange>(ui, "Body_AvatarChange", AvatarChangeContent);
			BodyManager<UISkillComposition, Body_SkillComposition>(ui, "Body_SkillComposition", SkillCompositionContent);
			// The skill composition's dialogs: the confirm (both skills, their names and the gold), the result (the level
			// before and after), and what the server did not use.
			TownDialog("prefab/dialog_body_skill_composition_confirm", () => Part<dialog_body_skill_composition_confirm>(null, "dialog_body_skill_composition_confirm", d =>
			{
				SkillIcon(d, "parts_skill_icon_base");
				SkillIcon(d, "parts_skill_icon_material");
				Gold(d);
				CommonLabel(d, "parts_common_label_base");
				CommonLabel(d, "parts_common_label_material");
			}).gameObject);
			TownDialog("prefab/dialog_body_skill_composition_result", () => Part<dialog_body_skill_composition_result>(null, "dialog_body_skill_composition_result", d =>
			{
				SkillIcon(d, "parts_skill_icon");
				CommonLabel(d, "parts_common_label");
			}, "Label_lvVal_Before:label", "Label_lvVal_After:label").gameObject);
			TownDialog("prefab/dialog_body_skill_composition_didnt_use", () => Part<dialog_body_skill_composition_didnt_use>(null, "dialog_body_skill_composition_didnt_use", d =>
			{
				SkillIcon(d, "parts_skill_icon");
				CommonLabel(d, "parts_common_label");
				Gold(d);
			}).gameObject);
			// The skill set's dialogs: an empty slot's set (the skill and its set button), then the plate with the slot set.
			TownDialog("prefab/dialog_body_skillset_AirSlot", () => Part<dialog_body_skillset_AirSlot>(null, "dialog_body_skillset_AirSlot",
				d => SkillIcon(d, "parts_skill_icon_1"), "btn_set_1", "btn_back", "lbl_skill_name").gameObject);
			TownDialog("prefab/dialog_body_skillset_override", () => Part<dialog_body_skillset_override>(null, "dialog_body_skillset_override", d =>
			{
				SkillIcon(d, "parts_skill_icon_1");
				SkillIcon(d, "parts_skill_icon_2");
			}, "lbl_skill_name_1", "lbl_skill_name_2", "btn_set_1", "btn_set_2", "btn_back").gameObject);
			TownDialog("prefab/dialog_body_skillset_confirm", () => Part<dialog_body_skillset_confirm>(null, "dialog_body_skillset_confirm", d =>
			{
				Child(d, "lightFx");
				SkillWeaponPlate(d);
			}).gameObject);
			TownDialog("prefab/dialog_body_evolution", () => Part<dialog_body_evolution>(null, "dialog_body_evolution", d =>
			{
				EquipIcon(Child(d, "Original_Equip"), "parts_equip_icon");
				EquipIcon(Child(d, "Evolution_Equip"), "parts_equip_icon_evo");
			}, "GoldLabel:label", "EquipNameLabel:label", "EvoEquipNameLabel:label").gameObject);
			// The evolved equip's detail (OpenEquipDetailWithDiff): its rarity stars, icon, skill slots and params.
			TownDialog("prefab/dialog_body_equip_detail", () => Part<dialog_body_equip_detail>(null, "dialog_body_equip_detail", d =>
			{
				Part<parts_rare>(d, "parts_rare", rare =>
				{
					for (int i = 1; i <= 5; i++) Widgets(rare, "swt_rare" + i + "=on|off");
					foreach (var root in rare.GetComponentsInChildren<SwitcherRoot>(true)) root.name = root.name.Substring(4);
				});
				EquipIcon(d, "parts_equip_icon");
				Part<parts_skill_plate>(d, "parts_skill_plate", plate =>
				{
					SkillPopup(plate);
					for (int i = 0; i < 4; i++)
					{
						Part<parts_skill_hole>(plate, "parts_skill_hole_" + i, null, "swt_icon=spr_active_skill|spr_passive_skill");
						SkillIcon(plate, "parts_skill_icon_" + i);
					}
				});
				EquipStatusPlate(d);
			}, "lbl_name", "lbl_description", "lbl_lv_val", "lbl_cost_val").gameObject);
			TownDialog("prefab/dialog_body_decomposition", () => Part<dialog_body_decomposition>(null, "dialog_body_decomposition", d => EquipIcon(d, "parts_equip_icon"), "lbl_CardName").gameObject);
			TownDialog("prefab/dialog_body_decomposition_result", () => Part<dialog_body_decomposition_result>(null, "dialog_body_decomposition_result", d =>
			{
				for (int i = 1; i <= 8; i++) MaterialOrSkill(d, "parts_material_and_skill_icon_" + i);
			}).gameObject);
			TownDialog("prefab/dialog_body_equip_power_up_confirm", () => Part<dialog_body_equip_power_up_confirm>(null, "dialog_body_equip_power_up_confirm", d =>
			{
				EquipIcon(d, "parts_equip_icon");
				MaterialIcon(d, "parts_material_icon");
				ExpGold(d);
				LvJewel(d);
			}).gameObject);
			// The filter and sort dialogs the icon lists open (parts_filter_sort: by their class name).
			foreach (Type dialog in typeof(Panel_FilterSortDialogBase).Assembly.GetTypes())
				if (dialog.IsSubclassOf(typeof(Panel_FilterSortDialogBase)) && !dialog.IsAbstract)
					TownDialog("prefab/" + dialog.Name, () => FilterSortDialog(dialog));
			TownDialog("prefab/dialog_body_material_sell_confirm", () => Part<dialog_body_material_sell_confirm>(null, "dialog_body_material_sell_confirm", d =>
			{
				Gold(d);
				MaterialIcon(d, "parts_material_icon");
			}, "lbl_name").gameObject);
		});
		// The power-up's effect (parts_body_power_up on success): the equip, the material, the exp gauge and the tap to close.
		Resources.RegisterPrefab("LocalData/PowerUp/Panel_Composition_fx_02", () => Part<PanelCompositionFx2>(null, "Panel_Composition_fx_02", fx =>
		{
			EquipIcon(fx, "parts_equip_icon");
			MaterialIcon(fx, "parts_material_icon");
			Child(Child(fx, "gauge"), "slider").AddComponent<UISlider>();
			Part<parts_TapScreen>(fx, "parts_TapScreen", null, "btn_tap");
		}).gameObject);
		// The skill composition's effect (parts_body_skill_composition2 on success): both skills' cards, the success and
		// fail art, the level-up effect and where it shows, the tap to close (any touch closes it).
		Resources.RegisterPrefab("Panel_SkillComposition_fx", () => Part<Panel_SkillComposition_fx>(null, "Panel_SkillComposition_fx", fx =>
		{
			SkillIcon(fx, "parts_skill_icon_base");
			SkillIcon(fx, "parts_skill_icon_material");
			Part<parts_TapScreen>(fx, "parts_TapScreen", null, "btn_tap");
		}, "swt_CardFx_base=bright_Active|bright_Passive", "swt_CardFx_material=bright_Active|bright_Passive").gameObject);
		foreach (string fx in new[] { "Power_Up_fx", "Level_Up_fx" })
			Resources.RegisterPrefab("LocalData/PowerUp/" + fx, () => new GameObject(fx));
	}

	/// <summary>A body manager under the town UI manager, its default body (a UIFade, its content prefab to instantiate).</summary>
	static void BodyManager<TManager, TBody>(TownUIManager ui, string bodyName, Func<GameObject> content) where TManager : UIBodyManager where TBody : UIBody
	{
		var managerObject = Child(ui.gameObject, typeof(TManager).Name);
		var bodyObject = Child(managerObject, bodyName);
		bodyObject.AddComponent<UIFade>();
		var body = bodyObject.AddComponent<TBody>();
		body._GoInstantiate = Prefab.Template("prefab/" + bodyName, content);
		managerObject.AddComponent<TManager>()._UIBodyDef = body;
	}

	/// <summary>Named widgets under an object: a path's last name picks the widget by its prefix (a "name:sprite" suffix
	/// names the widget type outright).</summary>
	static void Widgets(GameObject go, params string[] paths)
	{
		foreach (string spec in paths)
		{
			string[] parts = spec.Split(spec.StartsWith("swt_") ? '=' : ':');
			GameObject w = TownPath(go, parts[0]);
			string name = w.name, kind = parts.Length > 1 && !spec.StartsWith("swt_") ? parts[1] : name.Substring(0, name.IndexOf('_') + 1);
			switch (kind)
			{
				case "lbl_": case "label": w.AddComponent<UILabel>(); break;
				case "spr_": case "sprite": w.AddComponent<UISprite>(); break;
				case "tex_": case "texture": w.AddComponent<UITexture>(); break;
				case "btn_": w.AddComponent<BoxCollider>(); w.AddComponent<UIButton>(); break;
				case "sld_": w.AddComponent<UISlider>(); break;
				case "swt_":
					// A switcher root whose options follow after '=' ("swt_frame=rare1|rare2"; an spr_* option is a sprite).
					var root = w.AddComponent<SwitcherRoot>();
					foreach (string option in parts.Length > 1 ? parts[1].Split('|') : new string[0])
					{
						var switcher = Child(w, option).AddComponent<Switcher>();
						if (option.StartsWith("spr_")) switcher.gameObject.AddComponent<UISprite>();
						switcher._Root = root;
						root._SwitcherList.Add(switcher);
					}
					break;
			}
		}
	}

	/// <summary>A screen part: a child holding T under the name its parent looks it up by, its widgets and inner parts
	/// made first so that its collected lists and lookups hold them.</summary>
	static T Part<T>(GameObject parent, string name, Action<GameObject> inner, params string[] widgets) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		Widgets(go, widgets);
		inner?.Invoke(go);
		if (parent == null) go.AddComponent<PartsAwake>();
		T part = go.AddComponent<T>();
		var unset = Wire(part);
		Prefab.Fill(part);
		// A part reference that names no child of the part is set at run time (a popup, a list's owner, a frame's home): nothing stands there.
		foreach (var field in unset)
			if (field.GetValue(part) is Component made && made != null)
			{
				UnityEngine.Object.DestroyImmediate(made.gameObject);
				field.SetValue(part, null);
			}
		go.SetActive(true);
		return part;
	}

	/// <summary>
	/// First on a prefab's root: on waking, fills the name-keyed lookups of the parts under it from their collected lists,
	/// the innermost first, as they stand when the parts wake before the screen that calls them from its own Awake or
	/// OnEnable (the engine stand-in wakes the root first), or a part that fills none itself (parts_skill_plate).
	/// </summary>
	class PartsAwake : MonoBehaviour
	{
		void Awake()
		{
			var parts = GetComponentsInChildren<UICollecter2>(true);
			for (int i = parts.Length - 1; i >= 0; i--) parts[i].SetDic();
		}
	}

	/// <summary>
	/// Sets each unset inspector reference of a part to the child it names (field _PartsEquipIconFrom: the child
	/// parts_equip_icon_from), else to the only child holding its type; returns the screen-part references left unset.
	/// </summary>
	static System.Collections.Generic.List<System.Reflection.FieldInfo> Wire(Component part)
	{
		var unset = new System.Collections.Generic.List<System.Reflection.FieldInfo>();
		string Key(string name) => name.TrimStart('_').Replace("_", "").ToLowerInvariant();
		var children = part.GetComponentsInChildren<Transform>(true);
		for (Type type = part.GetType(); type != null && type.Assembly == typeof(UIParts2).Assembly; type = type.BaseType)
			foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
			{
				Type t = field.FieldType;
				if ((t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) || field.GetValue(part) is UnityEngine.Object o && o != null) continue;
				Transform named = Array.Find(children, c => c != part.transform && Key(c.name) == Key(field.Name));
				UnityEngine.Object found = named == null ? null : t == typeof(GameObject) ? named.gameObject : (UnityEngine.Object)named.GetComponent(t);
				if (found == null && t != typeof(GameObject) && t != typeof(Transform))
				{
					var all = part.GetComponentsInChildren(t, true);
					if (all.Length == 1 && all[0] != part) found = all[0];
				}
				if (found != null) field.SetValue(part, found);
				else if (typeof(UIParts2).IsAssignableFrom(t) || typeof(NewScrollElementDummy).IsAssignableFrom(t)) unset.Add(field);
				// Where a selection frame or a popup sits and what it follows are taken when it is first used.
				else if (t == typeof(Transform) && (part is parts_select_icon || part is parts_popup)) unset.Add(field);
			}
		return unset;
	}

	/// <summary>An equip icon (parts_equip_icon): its tap collider, level label, markers and icon texture.</summary>
	static parts_equip_icon EquipIcon(GameObject parent, string name) => Part<parts_equip_icon>(parent, name, null,
		"btn_coll", "spr_bottom", "spr_bottom/lbl_bottom", "spr_icon_equipped", "spr_icon_dressed", "spr_ov_cost_over", "tex_equip_icon", "spr_new", "tex_evo_icon:sprite");

	/// <summary>The filter and sort buttons of an icon list (parts_filter_sort).</summary>
	static void FilterSort(GameObject parent, string name = "parts_filter_sort") => Part<parts_filter_sort>(parent, name, null,
		"btn_filter_1", "btn_filter_1/lbl_filter_1_txt", "btn_filter_2", "btn_filter_2/lbl_filter_2_txt", "btn_sort", "btn_sort/lbl_sort_txt",
		"btn_sort_direction", "btn_sort_direction/spr_direction");

	/// <summary>A scrolled icon list: the scroll view and its NewScrollController laying out copies of the element prefab.</summary>
	static void IconScroll(GameObject parent, string elementPath, Func<GameObject> element, string controllerName = "scr_icon", int columns = 4)
	{
		var view = Child(parent, "scroll_view");
		view.AddComponent<UIPanel>();
		var scroll = view.AddComponent<UIScrollView>();
		var controller = Child(view, controllerName);
		controller.SetActive(false);
		var c = controller.AddComponent<NewScrollController>();
		c._ScrollElement = Prefab.Template(elementPath, element);
		c._UIPanel = view.GetComponent<UIPanel>();
		c._UIScrollView = scroll;
		c._XCnt = columns;
		c._XInter = 110f;
		c._YInter = 110f;
		Prefab.Fill(c);
		controller.SetActive(true);
	}

	/// <summary>The equipment change screen (parts_body_equip_change): the worn gear on the right, the from/to icons and
	/// the status plate on the left, the owned-gear list with its filter and sort, the selection frame and the popup.</summary>
	static GameObject EquipChangeContent() => Part<parts_body_equip_change>(null, "parts_body_equip_change", body =>
	{
		Part<parts_equip_change_right>(body, "parts_equip_change_right", right =>
		{
			foreach (string position in new[] { "main", "sub", "head", "body" })
				EquipIcon(TownPath(right, "btn_" + position), "parts_equip_icon_" + position);
			// The character in the gear (a skeleton of each sex) and the camera that shows it.
			foreach (string skeleton in new[] { "_SkeletonMan", "_SkeletonWoman" })
			{
				var go = Child(right, skeleton);
				go.AddComponent<global::SkeletonAnimation>();
				go.AddComponent<SlotColorController>();
				Prefab.Fill(go.AddComponent<PlayerSkeletonAtlasChanger>());
			}
			Child(right, "camera").AddComponent<Camera>();
		}, "btn_main", "btn_sub", "btn_head", "btn_body", "btn_skill", "lbl_name_main", "lbl_name_main_skill", "lbl_val_skill_lv_main",
			"lbl_name_sub", "lbl_name_sub_skill", "lbl_val_skill_lv_sub", "lbl_name_head", "lbl_name_body")
			// It slides in from the side (its TransitionMoveIn turns its camera on and raises the tutorial's wait).
			._TransitionMode = UIParts2.TransitionMode.fade_and_scale_from_right;
		Part<parts_equip_change_left>(body, "parts_equip_change_left", left =>
		{
			EquipIcon(TownPath(left, "equip_icon_from_to"), "parts_equip_icon_from");
			EquipIcon(TownPath(left, "equip_icon_from_to"), "parts_equip_icon_to");
			StatusPlate(left);
		}, "cost_total_power/lbl_cost_val", "cost_total_power/lbl_total_power_val", "equip_icon_from_to/lbl_cost_diff_val", "lbl_name", "spr_name_bg");
		EquipList(body);
		Part<parts_select_icon>(body, "parts_select_icon", null);
		EquipPopup(body);
	}).gameObject;

	/// <summary>The gear status plate: its three pages (base, attack and defence types) of value and difference labels.</summary>
	static void StatusPlate(GameObject parent) => Part<parts_all_equip_status_plate>(parent, "parts_all_equip_status_plate", plate =>
	{
		var labels = new System.Collections.Generic.List<string>();
		foreach (string stat in new[] { "hp", "patk", "pdef", "matk", "mdef", "spd", "cri" })
			foreach (string hand in new[] { "main", "sub" })
				foreach (string kind in new[] { "val", "diff" }) labels.Add("swt_status/base_status/lbl_" + stat + "_" + hand + "_" + kind);
		foreach (string element in new[] { "fire", "ice", "volt", "light", "dark" })
			foreach (string page in new[] { "atk", "def" })
				foreach (string kind in new[] { "val", "diff" }) labels.Add("swt_status/type_" + page + "_status/lbl_" + element + "_" + page + "_" + kind);
		Widgets(plate, "swt_status=base_status|type_atk_status|type_def_status");
		Widgets(plate, labels.ToArray());
	}, "btn_arrow_l", "btn_arrow_r", "lbl_header_title");

	/// <summary>A material icon (parts_material_icon): its tap collider, count label and badges, icon and rarity frame.</summary>
	static parts_material_icon MaterialIcon(GameObject parent, string name) => Part<parts_material_icon>(parent, name, null,
		"btn_coll", "spr_bottom", "spr_bottom/lbl_bottom", "spr_num_circle", "spr_new", "spr_exp_up", "tex_material_icon", "swt_frame=rare1|rare2|rare3|rare4|rare5");

	static void ExpGold(GameObject parent) => Part<parts_exp_gold>(parent, "parts_exp_gold", null, "lbl_exp_val", "lbl_gold_val");
	static void LvJewel(GameObject parent) => Part<parts_lv_jewel>(parent, "parts_lv_jewel", null, "lbl_lv_val", "lbl_next_val", "lbl_jewel_val", "sld_exp_bar", "sld_exp_bar_after");
	static void Gold(GameObject parent) => Part<parts_gold>(parent, "parts_gold", null, "lbl_gold_val", "lbl_gold_txt");

	static void MaterialList(GameObject parent) => Part<parts_material_icon_list>(parent, "parts_material_icon_list", list =>
	{
		FilterSort(list);
		IconScroll(list, "prefab/parts_material_icon", () => MaterialIcon(null, "parts_material_icon").gameObject);
	});

	static void EquipList(GameObject parent) => Part<parts_equip_icon_list>(parent, "parts_equip_icon_list", list =>
	{
		FilterSort(list);
		IconScroll(list, "prefab/parts_equip_icon", () => EquipIcon(null, "parts_equip_icon").gameObject);
	});

	static void EquipPopup(GameObject parent) => Part<parts_equip_small_description>(parent, "parts_equip_small_description", popup =>
		Part<parts_equip_info>(popup, "parts_equip_info", info =>
		{
			for (int i = 0; i < 4; i++) SkillSlot(info, "parts_skill_slot_" + i);
		}, "lbl_equip_name", "lbl_lv_val"));

	static void MaterialPopup(GameObject parent) => Part<parts_material_small_description>(parent, "parts_material_small_description", null, "lbl_material_name", "lbl_description");

	/// <summary>The power-up screen (parts_body_power_up): the gear list, then the material list, the chosen gear with its
	/// level, exp and gold on the left, the selection frames and the popups.</summary>
	static GameObject PowerUpContent() => Part<parts_body_power_up>(null, "parts_body_power_up", body =>
	{
		EquipList(body);
		MaterialList(body);
		Part<parts_select_icon>(body, "parts_select_icon_equip", null);
		Part<parts_select_icon>(body, "parts_select_icon_material", null);
		// The left panel is a widget (its alpha hides it while the effect plays).
		Part<parts_equip_power_up_left>(body, "parts_equip_power_up_left", left =>
		{
			left.AddComponent<UIWidget>();
			EquipIcon(left, "parts_equip_icon");
			Part<parts_equip_power_up_panel>(left, "parts_equip_power_up_panel", panel => { LvJewel(panel); ExpGold(panel); });
		}, "lbl_name");
		MaterialPopup(body);
		EquipPopup(body);
	}).gameObject;

	/// <summary>The material sale screen (parts_body_material_sell): the material list, the chosen one with its price.</summary>
	static GameObject MaterialSellContent() => Part<parts_body_material_sell>(null, "parts_body_material_sell", body =>
	{
		MaterialList(body);
		Part<parts_select_icon>(body, "parts_select_icon_material", null);
		Part<parts_material_sell_left>(body, "parts_material_sell_left", left => Gold(left), "lbl_material_name", "tex_material_icon");
		MaterialPopup(body);
	}).gameObject;

	/// <summary>A skill icon (parts_skill_icon): its frame, rank and weapon-type switchers, level label and icon.</summary>
	static parts_skill_icon SkillIcon(GameObject parent, string name) => Part<parts_skill_icon>(parent, name, null,
		"btn_coll", "spr_bottom", "spr_bottom/lbl_lv", "spr_bottom/lbl_bottom", "spr_icon_equipped", "spr_new", "tex_skill_icon",
		"swt_frame=spr_active_skill|spr_passive_skill|spr_air_skill", "swt_rank=spr_D|spr_C|spr_B|spr_A|spr_S",
		"swt_weapon_type=spr_common|spr_sword|spr_lance|spr_knuckle|spr_hammer|spr_wand");

	/// <summary>A skill slot of an equip (parts_skill_slot): the hole, the skill icon set in it, its name and level.</summary>
	static void SkillSlot(GameObject parent, string name) => Part<parts_skill_slot>(parent, name, slot =>
	{
		Part<parts_skill_hole>(slot, "parts_skill_hole", null, "swt_icon=spr_active_skill|spr_passive_skill");
		SkillIcon(slot, "parts_skill_icon");
	}, "lbl_name", "lbl_lv", "lbl_lv_val");

	/// <summary>
	/// A filter or sort dialog: one toggle button an option, in the order of its OnPick* methods (the order its
	/// valueToIndex counts), each labelled with the option's name and picking it when tapped.
	/// </summary>
	static GameObject FilterSortDialog(Type type)
	{
		var go = new GameObject(type.Name);
		go.SetActive(false);
		go.AddComponent<UIPanel>();
		go.AddComponent<TweenAlpha>().enabled = false;
		var dialog = (Panel_FilterSortDialogBase)go.AddComponent(type);
		var buttons = new System.Collections.Generic.List<ObderelUIToggleButtonColorState>();
		foreach (var pick in type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
		{
			if (!pick.Name.StartsWith("OnPick") || pick.GetParameters().Length != 0) continue;
			string option = pick.Name.Substring("OnPick".Length);
			var b = Child(go, "btn_" + option);
			b.AddComponent<BoxCollider>();
			var button = b.AddComponent<UIButton>();
			var toggle = b.AddComponent<ObderelUIToggleButtonColorState>();
			Child(b, "lbl_" + option).AddComponent<UILabel>().text = option;
			button.onClick.Add(new EventDelegate(toggle.OnClicked));
			button.onClick.Add(new EventDelegate(dialog, pick.Name));
			buttons.Add(toggle);
		}
		dialog.buttons = buttons.ToArray();
		foreach (var toggle in buttons) toggle.others = dialog.buttons;
		go.SetActive(true);
		return go;
	}

	/// <summary>A material or skill icon (parts_material_and_skill_icon): one of each behind a switcher.</summary>
	static void MaterialOrSkill(GameObject parent, string name) => Part<parts_material_and_skill_icon>(parent, name, icon =>
	{
		Widgets(icon, "swt_icon=material|skill");
		MaterialIcon(icon.transform.Find("swt_icon/material").gameObject, "parts_material_icon");
		SkillIcon(icon.transform.Find("swt_icon/skill").gameObject, "parts_skill_icon");
	});

	/// <summary>The resolution screen (parts_body_decomposition): the gear list, the chosen one with what it breaks into.</summary>
	static GameObject DecompositionContent() => Part<parts_body_decomposition>(null, "parts_body_decomposition", body =>
	{
		Part<parts_decomposition_equip_icon_list>(body, "parts_decomposition_equip_icon_list", list =>
		{
			FilterSort(list);
			IconScroll(list, "prefab/parts_equip_icon", () => EquipIcon(null, "parts_equip_icon").gameObject);
		});
		Part<parts_select_icon>(body, "parts_select_icon_equip", null);
		Part<parts_decomposition_left>(body, "parts_decomposition_left", left =>
		{
			for (int i = 1; i <= 8; i++) MaterialOrSkill(left, "parts_material_and_skill_icon_" + i);
		});
		EquipPopup(body);
	}).gameObject;

	/// <summary>An equip's params plate (parts_equip_status_plate): the title rows in grid_title, each holding its main and
	/// sub value (the plate moves them under their row), the differences and the element pages.</summary>
	static void EquipStatusPlate(GameObject parent)
	{
		GameObject titles = null, mains = null, subs = null;
		var p = Part<parts_equip_status_plate>(parent, "parts_equip_status_plate", plate =>
		{
			titles = Child(plate, "grid_title");
			titles.AddComponent<UIGrid>();
			mains = Child(plate, "main_val");
			subs = Child(plate, "sub_val");
			var labels = new System.Collections.Generic.List<string>();
			foreach (string stat in new[] { "hp", "patk", "pdef", "matk", "mdef", "spd", "cri" })
			{
				Child(titles, "title_" + stat);
				Widgets(mains, "lbl_" + stat + "_main_val");
				Widgets(subs, "lbl_" + stat + "_sub_val");
				foreach (string hand in new[] { "main", "sub" }) labels.Add("lbl_" + stat + "_" + hand + "_diff");
			}
			// The element values on the composition page, a row each (a zero value hides its row).
			foreach (string element in new[] { "fire", "ice", "volt", "light", "dark" })
				foreach (string page in new[] { "atk", "def" })
					foreach (string kind in new[] { "val", "diff" })
						labels.Add("swt_status/composition_status/" + element + "_" + page + "/lbl_" + element + "_" + page + "_" + kind);
			Widgets(plate, "swt_status=base_status|composition_status");
			Widgets(plate, labels.ToArray());
		}, "btn_arrow_l", "btn_arrow_r", "GoArrowL:sprite", "GoArrowR:sprite");
		// The rows as the editor collects them (the copies move each value under its row on waking).
		p._GoTitleRoot = titles;
		p._GoMainValRoot = mains;
		p._GoSubValRoot = subs;
		foreach (Transform t in titles.transform) p._TraListTitle.Add(t);
		foreach (Transform t in mains.transform) p._TraListMainVal.Add(t);
		foreach (Transform t in subs.transform) p._TraListSubVal.Add(t);
	}

	/// <summary>
	/// The evolution screen (Panel_Evolution): the list of the equips that evolve (a plate each: the equip and what it
	/// becomes, what it lacks), the detail page (what it becomes, its materials and gold), the gold held, the effect.
	/// </summary>
	static GameObject EvolutionContent()
	{
		var go = new GameObject("Panel_Evolution");
		go.SetActive(false);
		go.AddComponent<UIPanel>();
		var list = Child(go, "EquipList");
		list.AddComponent<UIWidget>();
		var listScroll = Child(list, "scroll_view");
		listScroll.AddComponent<UIPanel>();
		var grid = Child(listScroll, "grid").AddComponent<UIGrid>();

		// The detail: what it becomes (afterDetail: icon and params), its cost and max level, the materials it takes.
		var detail = Child(go, "SelectMaterial");
		detail.AddComponent<UIWidget>();
		var left = Part<UIParts2>(detail, "left", l =>
		{
			for (int i = 1; i <= 6; i++) MaterialIcon(l, "parts_material_icon_" + i);
		}, "MaxLvLbl:label", "CostLbl:label", "NecessaryGoldLbl:label");
		var right = Part<UIParts2>(detail, "right", null);
		var after = Child(detail, "afterDetail");
		EquipIcon(after, "parts_equip_icon");
		EquipStatusPlate(Child(after, "Status"));
		var detailUI = detail.AddComponent<EvolutionDetailUI>();
		detailUI._MaxLvLbl = left.transform.Find("MaxLvLbl").GetComponent<UILabel>();
		detailUI._CostLbl = left.transform.Find("CostLbl").GetComponent<UILabel>();
		detailUI._NecessaryGoldLbl = left.transform.Find("NecessaryGoldLbl").GetComponent<UILabel>();
		typeof(EvolutionDetailUI).GetField("_LeftPart", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(detailUI, left);
		typeof(EvolutionDetailUI).GetField("_RightPart", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(detailUI, right);

		var panel = go.AddComponent<Panel_Evolution>();
		panel._EquipListObj = list;
		panel._EquipListPanelEx = list.AddComponent<PanelTransition>();
		panel._ListScrollView = listScroll.AddComponent<UIScrollView>();
		panel._ListGrid = grid;
		panel._SelectMaterialObj = detail;
		panel._DetailPanelEx = detail.AddComponent<PanelTransition>();
		panel._EvolutionDetailUI = detailUI;

		// A plate: the equip and what it becomes (equipIconParent, an icon under each), ok/lack markers, the names; a tap opens the detail.
		var plate = Child(grid.gameObject, "PrefPlate");
		plate.AddComponent<BoxCollider>();
		var plateUI = plate.AddComponent<EvolutionPlateUI>();
		plateUI.equipIconParent = new[] { Child(plate, "before"), Child(plate, "after") };
		foreach (var parent in plateUI.equipIconParent) EquipIcon(parent, "parts_equip_icon");
		Prefab.Fill(plateUI);
		// The markers are art (a placeholder sprite each): can evolve, cannot, and the level, materials and gold ok or lacking.
		// What it lacks shows on the "cannot" side.
		foreach (var marker in new[] { plateUI._AvailableObj, plateUI._UnavailableObj, plateUI._LvOkObj, plateUI._LvLackObj, plateUI._MaterialOkObj, plateUI._MaterialLackObj, plateUI._GoldOkObj, plateUI._GoldLackObj })
		{
			marker.AddComponent<UISprite>();
			if (marker != plateUI._AvailableObj && marker != plateUI._UnavailableObj) marker.transform.SetParent(plateUI._UnavailableObj.transform, false);
		}
		plateUI._GoldLackLbl.transform.SetParent(plateUI._GoldLackObj.transform, false);
		plate.AddComponent<UIButton>().onClick.Add(new EventDelegate(panel, "OnPlate"));
		plate.transform.SetParent(go.transform, false);
		panel._PrefPlate = plate;

		// The effect: the equip's card turning into what it becomes; a tap on the screen ends it. The card (AnimObj01)
		// stands before the effect, so that its icon is awake when the effect's Awake hides it (the effect sets the
		// icon before showing the card).
		var anim = Child(go, "AnimObj01");
		var fxObject = Child(go, "Panel_Evolution_fx");
		EquipIcon(Child(anim, "card_main_root"), "parts_equip_icon");
		var fx = fxObject.AddComponent<Panel_Evolution_fx>();
		fx._AnimObj01 = anim;
		fx._Panel_Evolution = panel;
		fx._Icon = anim.GetComponentInChildren<parts_equip_icon>(true);
		Prefab.Fill(fx);
		fx._ScreenBtnCol.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(fx, "OnBack"));
		panel._EvolutionFx = fx;

		MaterialPopup(go);
		EquipPopup(go);
		panel._PartsMaterialSmallDescription = go.GetComponentInChildren<parts_material_small_description>(true);
		panel._PartsEquipSmallDescription = go.GetComponentInChildren<parts_equip_small_description>(true);
		Prefab.Fill(panel);
		// The tutorial's buttons are the dialogs' own, taken when they open.
		foreach (var button in new[] { panel.tuDialogDoneButton, panel.tuResultDoneButton })
			if (button != null) UnityEngine.Object.DestroyImmediate(button.gameObject);
		panel.tuDialogDoneButton = panel.tuResultDoneButton = null;
		go.SetActive(true);
		return go;
	}

	/// <summary>An equip's plate of skill slots (parts_skill_weapon_plate): the equip, its four slot icons, the worn/unworn ground.</summary>
	static GameObject SkillWeaponPlate(GameObject parent) => Part<parts_skill_weapon_plate>(parent, "parts_skill_weapon_plate", plate =>
	{
		Widgets(plate, "swt_BG=BG_EquipSkill|BG_NoEquipSkill");
		EquipIcon(plate, "parts_equip_icon");
		for (int i = 1; i <= 4; i++) SkillIcon(plate, "parts_skill_icon_" + i);
	}).gameObject;

	static void SkillPopup(GameObject parent) => Part<parts_skill_small_description>(parent, "parts_skill_small_description", popup =>
		Part<parts_skill_info>(popup, "parts_skill_info", null, "lbl_skill_name", "lbl_lv_val", "lbl_skill_type", "lbl_description"));

	/// <summary>
	/// The skill set screen (parts_body_skill_set2): a plate an equip with its slots (the filter and sort moved under
	/// it), the held skills' list for the slot picked, the slot's skill before and the one picked after, the popups.
	/// </summary>
	static GameObject SkillSetContent() => Part<parts_body_skill_set2>(null, "parts_body_skill_set2", body =>
	{
		Part<parts_select_icon>(body, "parts_select_icon_base", null);
		FilterSort(body, "parts_filter_sort_skill");
		Part<parts_SkillPlate_Horizon_list>(body, "parts_SkillPlate_Horizon_list", list =>
			IconScroll(list, "prefab/parts_skill_weapon_plate", () => SkillWeaponPlate(null), "scr_SkillPlate_Horizon", 1));
		Part<parts_SkillSetPlate_Horizon_left>(body, "parts_SkillSetPlate_Horizon_left", left =>
		{
			SkillIcon(TownPath(left, "beforeObject"), "parts_skill_icon_1");
			SkillIcon(TownPath(left, "afterObject"), "parts_skill_icon_2");
		}, "beforeObject/lbl_basename", "afterObject/lbl_materialname");
		Part<parts_skill_icon_list>(body, "parts_skill_icon_list", list =>
		{
			FilterSort(list);
			IconScroll(list, "prefab/parts_skill_icon", () => SkillIcon(null, "parts_skill_icon").gameObject);
		});
		SkillPopup(body);
		EquipPopup(body);
	}).gameObject;

	static void CommonLabel(GameObject parent, string name) => Part<parts_common_label>(parent, name, null, "lbl_txt");

	/// <summary>
	/// The skill composition screen (parts_body_skill_composition2): the plates of the equips' slots and the held skills'
	/// list (the tabs between them), the base and the material on the left with the gold, the filter and sort, the popups.
	/// </summary>
	static GameObject SkillCompositionContent() => Part<parts_body_skill_composition2>(null, "parts_body_skill_composition2", body =>
	{
		Part<parts_select_icon>(body, "parts_select_icon_base", null);
		FilterSort(body, "parts_filter_sort_skill");
		Part<parts_SkillPlate_Horizon_list>(body, "parts_SkillPlate_Horizon_list", list =>
			IconScroll(list, "prefab/parts_skill_weapon_plate", () => SkillWeaponPlate(null), "scr_SkillPlate_Horizon", 1));
		Part<parts_SkillCompositionPlate_Horizon_left>(body, "parts_SkillCompositionPlate_Horizon_left", left =>
		{
			SkillIcon(TownPath(left, "baseObject"), "parts_skill_icon_1");
			SkillIcon(TownPath(left, "materialObject"), "parts_skill_icon_2");
		}, "baseObject/lbl_basename", "materialObject/lbl_materialname", "materialObject/lbl_gold_val");
		Part<parts_skill_icon_list>(body, "parts_skill_icon_list", list =>
		{
			FilterSort(list);
			IconScroll(list, "prefab/parts_skill_icon", () => SkillIcon(null, "parts_skill_icon").gameObject);
		});
		Part<parts_SkillPlate_Horizon_Filter>(body, "parts_SkillPlate_Horizon_Filter_skill", null,
			"swt_SkillTub_01=On|Off", "swt_SkillTub_02=On|Off", "btn_equip_off", "btn_no_equip_off");
		SkillPopup(body);
		EquipPopup(body);
	}).gameObject;

	/// <summary>
	/// The outfit change screen (parts_body_avatar_change): the worn gear on the right (the head and body buttons
	/// showing the outfit), the from/to icons, the status plate, the release button and the character on the left,
	/// the owned-gear list, the selection frame and the popup.
	/// </summary>
	static GameObject AvatarChangeContent() => Part<parts_body_avatar_change>(null, "parts_body_avatar_change", body =>
	{
		Part<parts_avatar_change_right>(body, "parts_avatar_change_right", right =>
		{
			foreach (string position in new[] { "main", "sub", "head", "body" })
				EquipIcon(TownPath(right, "btn_" + position), "parts_equip_icon_" + position);
		}, "btn_main", "btn_sub", "btn_head", "btn_body", "btn_skill", "lbl_name_main", "lbl_name_main_skill", "lbl_val_skill_lv_main",
			"lbl_name_sub", "lbl_name_sub_skill", "lbl_val_skill_lv_sub", "lbl_name_head", "lbl_name_body",
			"spr_name_plate_main", "spr_name_plate_sub", "spr_name_plate_head", "spr_name_plate_body");
		Part<parts_avatar_change_left>(body, "parts_avatar_change_left", left =>
		{
			EquipIcon(TownPath(left, "equip_icon_from_to"), "parts_equip_icon_from");
			EquipIcon(TownPath(left, "equip_icon_from_to"), "parts_equip_icon_to");
			StatusPlate(left);
			foreach (string skeleton in new[] { "_SkeletonMan", "_SkeletonWoman" })
			{
				var go = Child(left, skeleton);
				go.AddComponent<global::SkeletonAnimation>();
				go.AddComponent<SlotColorController>();
				Prefab.Fill(go.AddComponent<PlayerSkeletonAtlasChanger>());
			}
		}, "cost_total_power/lbl_cost_val", "cost_total_power/lbl_total_power_val", "equip_icon_from_to/cost_diff/lbl_cost_diff_val", "lbl_name", "spr_name_bg", "btn_release");
		EquipList(body);
		Part<parts_select_icon>(body, "parts_select_icon", null);
		EquipPopup(body);
	}).gameObject;
}
