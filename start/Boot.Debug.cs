// The host's part for the development build's debug screens: what DebugScene holds (DebugManager with its chara-type
// popup, its invincible toggle and one button per scene, named after the scene it loads) and the test scenes those
// buttons load, each with the root controller its scripts are (MenuScene and EffectTestScene are named after their
// controllers: no script names them); and the autoplay bot of a run started with -uuid=….
using UnityEngine;

public static partial class Boot
{
	/// <summary>The scenes DebugScene has a button for (each button is named after its scene).</summary>
	public static readonly string[] DebugSceneButtons =
		{ "InitScene", "TitleScene", "TownScene", "ResolutionScene", "BattleSceneTest", "GachaScene", "MenuScene", "EffectTestScene" };

	/// <summary>The pages MenuSceneManager loads from Resources, each with the MenuEvent button that opens the next.</summary>
	static readonly string[] MenuPages =
		{ "Prefab/UIScene/Common/header_panel", "Prefab/UIScene/AriaSelect/aria_select_panel", "Prefab/UIScene/AriaSelect/quest_select_panel", "Prefab/UIScene/AriaSelect/test_option_menu" };

	static partial void RegisterDebug()
	{
		Scene("DebugScene", () => { DebugScene(); MainCamera(); });
		Scene("ResolutionScene", () =>
		{
			var resolution = Root<ResolutionSceneManager>();
			foreach (var button in new[] { resolution._backBtn, resolution._backTownBtn, resolution._resolutionBtn, resolution._resolutionDoneBtn, resolution._resolutionNoBtn })
				button.gameObject.AddComponent<BoxCollider>();
			MainCamera();
		});
		Scene("BattleSceneTest", () => { Root<TestBattleScene>(); MainCamera(); });
		// The gacha scene's show button (ShowGachaScene adds its own click handler, which loads GachaScene again).
		Scene("GachaScene", () => { Root<ShowGachaScene>()._showBtn.gameObject.AddComponent<BoxCollider>(); MainCamera(); });
		// The prototype menu: MenuSceneManager puts its pages under its UI root and opens test_option_menu; a page's
		// MenuEvent button asks the manager for the next page (the header's for the page before).
		Scene("MenuScene", () => { Root<MenuSceneManager>(); MainCamera(); });
		for (int i = 0; i < MenuPages.Length; i++)
		{
			string path = MenuPages[i], next = i == 0 ? null : MenuPages[i == 1 ? 2 : 1];
			Resources.RegisterPrefab(path, () =>
			{
				var page = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				var button = Child(page, next == null ? "btn_back" : "btn_next");
				button.AddComponent<BoxCollider>();
				var menu = button.AddComponent<MenuEvent>();
				menu.changePageName = next == null ? "" : next.Substring(next.LastIndexOf('/') + 1);
				button.AddComponent<UIButton>().onClick.Add(new EventDelegate(menu, next == null ? nameof(MenuEvent.backPage) : nameof(MenuEvent.changePage)));
				return page;
			});
		}
		// The skill-effect test: its settings object (EffectTestButton finds it by the name EffectSettings) and the attack button.
		Scene("EffectTestScene", () =>
		{
			Prefab.Values(new GameObject("EffectSettings").AddComponent<EffectTestScene>());
			var attack = new GameObject("EffectTestButton");
			attack.AddComponent<BoxCollider>();
			attack.AddComponent<EffectTestButton>(); // takes NGUI's OnClick message itself
			MainCamera();
		});
		TownBodies.Add(town => DebugButtonsPanel(town.gameObject));
		// The autoplay bot: a player started with -uuid=… reads its switches (Bot.Init) before the device signs in (as
		// UuIdManager.PeriodOfTimeStart implies: the switches, then StartGame), and the town, map and battle scenes hold the Bot.
		if (System.Array.Exists(System.Environment.GetCommandLineArgs(), a => a.StartsWith("-uuid="))) PlayerLoop.OnFrame += BotHost;
	}

	/// <summary>Reads the bot's switches when the boot's managers wake, ahead of UuIdManager (the first child of GameCoreRoot).</summary>
	class BotSwitches : MonoBehaviour
	{
		void Awake()
		{
			Bot.Init();
			UnityEngine.Debug.Log("[bot] on=" + Bot.isEnable + " battle=" + Bot.isBattle + " uuid=" + SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid);
		}
	}

	static string s_BotScene;

	static void BotHost()
	{
		// In InitScene, before GameCoreInstantiator brings up GameCoreRoot: its prefab gets the switch reader first.
		if (Object.FindObjectOfType<GameCoreInstantiator>() != null)
		{
			var core = Resources.Load<GameObject>("GameCoreRoot");
			if (core.GetComponentInChildren<BotSwitches>(true) == null) Child(core, "BotSwitches").AddComponent<BotSwitches>().transform.SetSiblingIndex(0);
		}
		string scene = Application.loadedLevelName;
		if (!Bot.isEnable || scene == s_BotScene) return;
		s_BotScene = scene;
		if (scene == "TownScene" || scene == "BattleMapScene" || scene == "BattleScene")
		{
			new GameObject("Bot").AddComponent<Bot>();
			UnityEngine.Debug.Log("[bot] playing in " + scene);
		}
	}

	/// <summary>The debug button panel the town holds: one button a DebugButtons method (it hides itself outside develop builds).</summary>
	static void DebugButtonsPanel(GameObject parent)
	{
		var go = Child(parent, "DebugButtons");
		go.SetActive(false);
		var buttons = go.AddComponent<DebugButtons>();
		foreach (var method in typeof(DebugButtons).GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly))
		{
			if (!method.Name.StartsWith("On") || method.GetParameters().Length > 0) continue;
			var button = Child(go, "btn_" + method.Name.Substring(method.Name.StartsWith("OnClick") ? 7 : 2));
			button.AddComponent<BoxCollider>();
			button.AddComponent<UIButton>().onClick.Add(new EventDelegate(buttons, method.Name));
		}
		Prefab.Fill(buttons);
		go.SetActive(true);
	}

	/// <summary>
	/// DebugScene: the popup of chara types (the weapon types the battle test knows), the invincible toggle (its onChange
	/// calls OnCheck) and the scene buttons (their onClick calls OnClick, which loads the clicked button's name).
	/// </summary>
	static void DebugScene()
	{
		var manager = new GameObject("DebugManager").AddComponent<DebugManager>();
		var root = new GameObject("DebugPanel");
		var popup = Child(root, "CharaType").AddComponent<UIPopupList>();
		popup.gameObject.AddComponent<BoxCollider>();
		foreach (string type in System.Enum.GetNames(typeof(TestBattleScene.WeaponType))) popup.items.Add(type);
		var toggle = Child(root, "Invincible").AddComponent<UIToggle>();
		toggle.gameObject.AddComponent<BoxCollider>();
		toggle.onChange.Add(new EventDelegate(manager, nameof(DebugManager.OnCheck)));
		var buttons = Child(root, "Scenes");
		foreach (string scene in DebugSceneButtons)
		{
			var go = Child(buttons, scene);
			go.AddComponent<BoxCollider>();
			go.AddComponent<UIButton>().onClick.Add(new EventDelegate(manager, nameof(DebugManager.OnClick)));
			Child(go, "Label").AddComponent<UILabel>().text = scene;
		}
	}
}
