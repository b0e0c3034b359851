// The host's part for the title, character creation and the login bonus: what TitleScene, CharaMakeScene and
// LoginBonusScene hold, and the dialogs they open. Buttons that the scenes' inspectors bind to a script method
// get that method in their onClick list; buttons the scripts bind themselves are plain.
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterTitle()
	{
		Scene("TitleScene", () => { TitleScene(); MainCamera(); });
		Scene("CharaMakeScene", () => { CharaMakeScene(); MainCamera(); });
		Scene("LoginBonusScene", () => { LoginBonusScene(); MainCamera(); });
		// The town's character settings (UICharamakeTop, opened by the stylist's bubble): character creation again, or
		// the outfit change.
		TownBodies.Add(town =>
		{
			var top = TownBody<UICharamakeTop, Body_CharamakeTop>(town, "parts_body_charamake_top", () =>
				TitlePart<parts_body_charamake_top>(null, "parts_body_charamake_top", go => { Tap(Child(go, "btn_Charamake")); Tap(Child(go, "btn_Avatarmake")); }, false).gameObject);
			town._FukidashiRoot.GetComponent<fukidashi_root>()._UICharamakeTop = top;
		});
		// The loading screen's tips panel, which the loading screen instantiates when it first shows.
		Resources.RegisterPrefab("LocalData/Loading/Panel_NowLoad_Tips2", () => Prefab.Make<Panel_NowLoad_Tips2>());
	}

	/// <summary>The title: the logo layers, the version label, and the full-screen touch area that calls PushScreen.</summary>
	static void TitleScene()
	{
		var go = new GameObject("Title");
		go.SetActive(false);
		var title = go.AddComponent<Title>();
		var touch = Child(go, "_TouchStartRoot");
		Tap(Child(touch, "TouchStart"), title, nameof(global::Title.PushScreen));
		Tap(Child(go, "btn_contact"), title, nameof(global::Title.OnContact));
		Set(title, "_TouchStartRoot", touch);
		Prefab.Fill(title);
		go.SetActive(true);
	}

	/// <summary>
	/// Character creation: the editor with its choice buttons and labels, the name field (its label is lbl_tap_me,
	/// which the confirm reads), the confirm switcher, and the two avatar skeletons.
	/// </summary>
	static void CharaMakeScene()
	{
		var go = new GameObject("parts_body_character_make");
		go.SetActive(false);
		foreach (string name in new[] { "btn_male", "btn_female", "btn_face_l", "btn_face_r", "btn_hair_l", "btn_hair_r", "btn_voice_l", "btn_voice_r", "btn_play_voice" })
			Tap(Child(go, name));
		foreach (string name in new[] { "lbl_face_type", "lbl_hair_type", "lbl_voice_type" })
			Child(go, name).AddComponent<UILabel>();
		var make = go.AddComponent<parts_body_character_make>();
		var input = Child(go, "input_name").AddComponent<UIInput>();
		input.gameObject.AddComponent<BoxCollider>();
		input.label = Child(input.gameObject, "lbl_tap_me").AddComponent<UILabel>();
		input.onChange.Add(new EventDelegate(make, nameof(parts_body_character_make.OnChangeInput)));
		make.input_area = make._InputName = input;
		var exec = TitleSwitcher(go, "parts_Btn_Decide", "Abled", "Disabled");
		make.SwitcherRootExecButton = exec;
		make._RunButton = Tap(Child(exec.transform.Find("Abled").gameObject, "btn_decide")).GetComponent<UIButton>();
		make._BackButton = Tap(Child(go, "btn_back")).GetComponent<UIButton>();
		make._ToTownButton = Tap(Child(go, "btn_town")).GetComponent<UIButton>();
		make._SkeletonAtlasChangerM = IconSkeleton(go, "avatar_m");
		make._SkeletonAtlasChangerW = IconSkeleton(go, "avatar_w");
		make._SkeletonAtlasChangerW.IsMan = false;
		Prefab.Fill(make);
		go.SetActive(true);
		TownDialog("prefab/dialog_body_charamake", () => Prefab.Make<dialog_body_charamake>(
			"lbl_Name", "lbl_Sex", "lbl_Face", "lbl_Hair", "lbl_Voice", "lbl_AreyouOK", "lbl_Alert"));
	}

	/// <summary>A switcher root whose children are its options.</summary>
	static SwitcherRoot TitleSwitcher(GameObject parent, string name, params string[] options)
	{
		var root = Child(parent, name).AddComponent<SwitcherRoot>();
		foreach (string option in options)
		{
			var switcher = Child(root.gameObject, option).AddComponent<Switcher>();
			switcher._Root = root;
			root._SwitcherList.Add(switcher);
		}
		return root;
	}

	/// <summary>
	/// The login bonus: the card of seven days (an icon, a stamp and a flame each), the round reward icons, the
	/// round counters, and the reward dialog (DialogDispatcher) whose OK goes on.
	/// </summary>
	static void LoginBonusScene()
	{
		var dispatcher = new GameObject("DialogDispatcher");
		dispatcher.SetActive(false);
		var dialog = TitlePart<PanelDialogLoginBonus>(dispatcher, "PanelDialogLoginBonus", go =>
		{
			go.AddComponent<UIPanel>();
			var d = go.AddComponent<PanelDialogLoginBonus>();
			Tap(Child(go, "btn_ok"), d, nameof(PanelDialogLoginBonus.OnOk));
			d.dialogUIGrid = Child(go, "dialogUIGrid").AddComponent<UIGrid>();
			d.uiScrollView = Child(go, "uiScrollView").AddComponent<UIScrollView>();
			d.containerGiftCard = Prefab.Template("prefab/ContainerGiftCard", () => TitlePart<ContainerGiftCard>(null, "ContainerGiftCard", card =>
			{
				TitleAllIcon(card, "parts_all_icon");
				var c = card.AddComponent<ContainerGiftCard>();
				c.equipName = Child(card, "equipName").AddComponent<UILabel>();
				c.equipNum = Child(card, "equipNum").AddComponent<UILabel>();
				c.itemName = Child(card, "itemName").AddComponent<UILabel>();
				c.itemNum = Child(card, "itemNum").AddComponent<UILabel>();
			}, false).gameObject);
		});
		dialog.gameObject.SetActive(false);
		dispatcher.AddComponent<DialogDispatcher>()._Dialogs = new System.Collections.Generic.List<BaseDialogEffect> { dialog };
		dispatcher.SetActive(true);

		TitlePart<LoginBonusNewUI2>(null, "LoginBonusNewUI2", go =>
		{
			for (int i = 0; i < 7; i++) TitleAllIcon(go, "parts_all_icon_" + i);
			TitleAllIcon(go, "parts_all_icon_week");
			TitleAllIcon(go, "parts_all_icon_week_next");
			foreach (string clip in new[] { "Panel_Count_Clip_top", "Panel_Count_Clip_week_day", "Panel_Count_Clip_week_day_next" })
				TitlePart<PanelCountClip>(go, clip, c =>
				{
					foreach (string grid in new[] { "grid_Round_001", "grid_Round_010", "grid_Round_100" }) Child(c, grid).AddComponent<UIGrid>();
					foreach (string digit in new[] { "001", "002", "003", "011", "012", "013", "101", "102", "103" }) Child(c, "lbl_" + digit).AddComponent<UILabel>();
				});
			TitleSwitcher(go, "swt_L_lbl", "AtLast_Round", "AtLast_Day");
			TitleSwitcher(go, "swt_L_lbl_next", "AtLast_Round", "AtLast_Day");
			var flames = new GameObject[7];
			var stamps = new UIWidget[7];
			for (int i = 0; i < 7; i++)
			{
				// A day's stamp: pressed before today (Stamp_Obj), being pressed today (Stamp_Anime), each a sprite; the root's widget fades.
				var stamp = TitleSwitcher(go, "Stamp_Root_" + (i + 1), "Stamp_Obj", "Stamp_Anime");
				foreach (Switcher option in stamp._SwitcherList) option.gameObject.AddComponent<UISprite>();
				stamps[i] = stamp.gameObject.AddComponent<UIWidget>();
				flames[i] = Child(go, "FlameLight_" + (i + 1));
			}
			var ui = go.AddComponent<LoginBonusNewUI2>();
			ui.dayStampFlameLight = flames;
			ui.dayStampWidget = stamps;
		});
	}

	/// <summary>A screen part holding T: its widgets and inner parts are made first, so that its collected lists hold them.
	/// Without fill, the references it finds itself at run time (GetParts) stay unset.</summary>
	static T TitlePart<T>(GameObject parent, string name, System.Action<GameObject> inner, bool fill = true) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		inner(go);
		T part = go.GetComponent<T>() ?? go.AddComponent<T>();
		if (fill) Prefab.Fill(part);
		else (part as UICollecter2)?.SetList();
		// Awake before it goes under its parent: a screen reads its parts' collected widgets in its own Awake.
		go.SetActive(true);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return part;
	}

	/// <summary>An icon of any commodity (parts_all_icon): its kinds switched under swt_icon; the plain kind (gold,
	/// gems, points) shows parts_etc_icon.</summary>
	static parts_all_icon TitleAllIcon(GameObject parent, string name) => TitlePart<parts_all_icon>(parent, name, go =>
	{
		Tap(Child(go, "btn_coll"));
		var kinds = TitleSwitcher(go, "swt_icon", "etc", "equip", "skill", "material", "item");
		TitlePart<parts_etc_icon>(kinds.transform.Find("etc").gameObject, "parts_etc_icon", etc =>
		{
			Tap(Child(etc, "btn_coll"));
			Child(etc, "tex_etc_icon").AddComponent<UITexture>();
			var bottom = Child(etc, "spr_bottom");
			bottom.AddComponent<UISprite>();
			Child(bottom, "lbl_bottom").AddComponent<UILabel>();
		}, false);
		var bottomLabel = Child(go, "spr_bottom");
		bottomLabel.AddComponent<UISprite>();
		Child(bottomLabel, "lbl_bottom").AddComponent<UILabel>();
	}, false);

	/// <summary>The loading screen (its panel fades), whose tips panel is left unset: it loads it when it first shows.</summary>
	static GameObject LoadingScreen()
	{
		var go = new GameObject("Panel_NowLoading_Anime_Black");
		go.AddComponent<UIPanel>();
		var screen = go.AddComponent<Panel_NowLoading_Anime_Black>();
		Prefab.Fill(screen);
		Object.DestroyImmediate(go.transform.Find("_TipsPanelObj").gameObject);
		Set(screen, "_TipsPanelObj", null);
		return go;
	}

	/// <summary>The agreement dialog's body: the terms link and the agree button.</summary>
	static GameObject AgreementDialog()
	{
		var go = Prefab.Make<dialog_body_agreement_confirm>("btn_agreement");
		var body = go.GetComponent<dialog_body_agreement_confirm>();
		Tap(go.transform.Find("btn_agreement").gameObject, body, nameof(dialog_body_agreement_confirm.OnAgreement));
		Tap(Child(go, "btn_agree"), body, nameof(dialog_body_agreement_confirm.OnConfirmedOne));
		return go;
	}

	/// <summary>A button; with a target, its inspector onClick list calls that method of the script.</summary>
	static GameObject Tap(GameObject go, MonoBehaviour target = null, string method = null)
	{
		if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>();
		var button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return go;
	}

	/// <summary>Sets an inspector reference of a script (a private [SerializeField] field).</summary>
	static void Set(object component, string field, object value)
	{
		for (var type = component.GetType(); type != null; type = type.BaseType)
		{
			var f = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(component, value); return; }
		}
		throw new System.MissingFieldException(component.GetType().Name, field);
	}
}
