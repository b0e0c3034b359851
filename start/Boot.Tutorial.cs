// The host's part for the tutorial: what TutorialScenarioScene, TutorialBattleScene and TutorialGachaScene hold, and the
// tutorial and scenario prefabs their scripts load. A tutorial or scenario prefab is its command chain: the game's
// Command_* / TutorialCommand_* components in order on one object (CommandCompornent.StartCommandChain), each with
// the values its inspector holds; the speech it shows comes from the master's m_scenario_speech rows.
using System;
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterTutorial()
	{
		// TutorialManager dispatches on the saved step; the story it plays in place (step 9) needs the
		// scenario panel and the camera the scenario manager reads.
		Scene("TutorialScenarioScene", () => { ScenarioCamera(); ScenarioPanel(); Root<TutorialManager>(); });
		Scene("TutorialBattleScene", TutorialBattleScene);
		Scene("TutorialGachaScene", () => { Root<TutorialGachaManager>(); MainCamera(); });

		// The tutorial battles (SceneManager.LoadTutorialBattleScene: category "Tutorial") and the story scenarios
		// (LoadAddScenarioScene: category "Scenario") come from the local bundle lists, as ResourceManager looks
		// them up when no bundle is downloaded.
		BundleList("Tutorial",
			Chain("new_tutorial_scene_123", Speech(101, 3)),
			Chain("new_tutorial_scene_456", Speech(111, 2)),
			Chain("new_tutorial_scene_789", Speech(121, 2)));
		BundleList("Scenario",
			Chain("main_scenario_005", Speech(201, 3)),
			Chain("main_scenario_004", Speech(211, 2)));
	}

	/// <summary>
	/// The tutorial battle scene: the tutorial scene manager (which loads the battle's prefab), the offline battle
	/// stage, the scenario panel the commands speak through, the camera and its effects.
	/// </summary>
	static void TutorialBattleScene()
	{
		var camera = ScenarioCamera();
		ScenarioPanel();
		var fx = new GameObject("CameraFx");
		fx.SetActive(false);
		var pinch = Child(fx, "_HpPinch");
		pinch.AddComponent<UISprite>();
		var cameraFx = fx.AddComponent<CameraFx>();
		Field(cameraFx, "_HpPinch", pinch);
		Field(cameraFx, "_BossClear", Child(fx, "_BossClear"));
		fx.SetActive(true);
		new GameObject("EnemyManager").AddComponent<EnemyManager>();
		new GameObject("BattleCharacterList").AddComponent<BattleCharacterList>();
		var stage = new GameObject("TutorialBattleStage");
		stage.SetActive(false);
		var battle = stage.AddComponent<TutorialBattleStage>();
		battle.cameraController = camera;
		battle.mainCamera = camera.GetComponent<Camera>();
		stage.SetActive(true);
		// The scene's manager holds no prefab of its own: it instantiates the one the dispatcher named.
		new GameObject("TutorialSceneManager").AddComponent<TutorialSceneManager>();
	}

	/// <summary>The main camera with the CameraController the scenario and the battle follow.</summary>
	static CameraController ScenarioCamera()
	{
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.AddComponent<Camera>();
		return Prefab.Fill(go.AddComponent<CameraController>());
	}

	/// <summary>The scenario panel: the speech balloon and the monologue (name, text, next mark), the title and the fade.</summary>
	static Panel_Scenario ScenarioPanel()
	{
		var panel = Root<Panel_Scenario>();
		// The balloon takes the tap that sends the speech on (Command_SetMessage reads the touch).
		panel._fukidashi.gameObject.AddComponent<BoxCollider>();
		return panel;
	}

	/// <summary>A bundle's local list (ResourceManager.getLocalAssetsPath): the prefabs it carries, by name.</summary>
	static void BundleList(string category, params (string name, Func<GameObject> build)[] prefabs)
	{
		Resources.RegisterPrefab("AssetBundlePrefab/" + category + "_AssetBundlePrefab", () =>
		{
			var go = new GameObject(category + "_AssetBundlePrefab");
			var list = go.AddComponent<AssetBundlePrefab>();
			list.prefabs = Array.ConvertAll(prefabs, p => (UnityEngine.Object)Prefab.Template("AssetBundle/" + category + "/" + p.name, p.build));
			return list.gameObject;
		});
	}

	/// <summary>A command chain: the commands in order on one object named as the prefab.</summary>
	static (string, Func<GameObject>) Chain(string name, params Action<GameObject>[] commands) => (name, () =>
	{
		var go = new GameObject(name);
		foreach (var add in commands) add(go);
		return go;
	});

	/// <summary>Speech rows id .. id+count-1 of m_scenario_speech, shown one by one, each sent on by a tap.</summary>
	static Action<GameObject> Speech(int id, int count) => go =>
	{
		go.AddComponent<Command_MessageID>().id = id;
		go.AddComponent<Command_SetMessage>().speechCount = count;
	};

	/// <summary>Sets a private inspector reference.</summary>
	static void Field(object component, string name, object value) =>
		component.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(component, value);
}
