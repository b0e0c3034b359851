// The host's part for the development build's debug screens: what DebugScene holds (DebugManager with its chara-type
// popup, its invincible toggle and one button per scene, named after the scene it loads) and the test scenes those
// buttons load, each with the root controller its scripts are.
using UnityEngine;

public static partial class Boot
{
	/// <summary>The scenes DebugScene has a button for (each button is named after its scene).</summary>
	public static readonly string[] DebugSceneButtons = { "InitScene", "TitleScene", "TownScene", "ResolutionScene", "BattleSceneTest" };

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
		TownBodies.Add(town => DebugButtonsPanel(town.gameObject));
		// The autoplay bot: a development player started with -uuid=… reads its switches (Bot.Init) once the boot's
		// UuIdManager is there, and the town, map and battle scenes hold the Bot.
		if (System.Array.Exists(System.Environment.GetCommandLineArgs(), a => a.StartsWith("-uuid="))) PlayerLoop.OnFrame += BotHost;
	}

	static bool s_BotInit;
	static string s_BotScene;

	static void BotHost()
	{
		if (!s_BotInit && Object.FindObjectOfType<UuIdManager>() != null)
		{
			s_BotInit = true;
			Bot.Init();
			UnityEngine.Debug.Log("[bot] on=" + Bot.isEnable + " battle=" + Bot.isBattle + " uuid=" + SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid);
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
