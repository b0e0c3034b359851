// The host's part: what the Unity player and the scenes would set up. Scenes and prefabs are not
// written; each scene name is bound to the root controllers that the scene holds, by type name, so
// that a controller not yet in the build is skipped with a log line.
using System;
using System.Linq;
using UnityEngine;

public static class Boot
{
	/// <summary>Scene name → the root objects it holds, each a list of component type names.</summary>
	public static readonly (string scene, string[][] roots)[] Scenes =
	{
		("InitScene", new[] { new[] { "InitScene" }, new[] { "GameCoreInstantiator" } }),
		("BlankScene", new string[0][]),
		("TitleScene", new[] { new[] { "Title" } }),
		("LoginBonusScene", new[] { new[] { "LoginBonusNewUI2" } }),
		("CharaMakeScene", new[] { new[] { "UICharacterMake" } }),
		("TutorialScenarioScene", new[] { new[] { "TutorialManager" } }),
		("TutorialBattleScene", new[] { new[] { "TutorialSceneManager" } }),
		("TutorialGachaScene", new[] { new[] { "TutorialGachaManager" } }),
		("TownScene", new[] { new[] { "TownScene" }, new[] { "TownUIManager" } }),
		("BattleMapScene", new[] { new[] { "BattleMapScene" } }),
		("BattleScene", new[] { new[] { "BattleStage" } }),
		("NewsScene", new[] { new[] { "NewsScene" } }),
	};

	/// <summary>What the GameCoreRoot prefab holds: the root, then one child per manager.</summary>
	public static readonly string[][] CoreManagers =
	{
		new[] { "SceneManager" }, new[] { "UiManager" }, new[] { "DialogManager" }, new[] { "FadeManager" },
		new[] { "SoundManager" }, new[] { "GameApiManager" }, new[] { "HttpClient" }, new[] { "MasterDB" },
		new[] { "DownloadManager" }, new[] { "InputManager" }, new[] { "ResourceManager" }, new[] { "BuildEnvironment" },
		new[] { "GameLibHelper" }, new[] { "PhotonManager" }, new[] { "ItemShop" }, new[] { "UuIdManager" },
	};

	public static Type Find(string name) =>
		AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

	/// <summary>A GameObject with the named components; a type the build lacks is logged and skipped.</summary>
	public static GameObject Make(string[] components, Transform parent = null)
	{
		var go = new GameObject(components.Length > 0 ? components[0] : "root");
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (var c in components)
		{
			var t = Find(c);
			if (t == null) UnityEngine.Debug.LogWarning("[start] not in the build yet: " + c);
			else go.AddComponent(t);
		}
		return go;
	}

	/// <summary>Registers every scene and the GameCoreRoot prefab with the player loop.</summary>
	public static void Register(string serverUrl)
	{
		foreach (var (scene, roots) in Scenes)
			PlayerLoop.RegisterScene(scene, () => { foreach (var r in roots) Make(r); });
		Resources.RegisterPrefab("GameCoreRoot", () => BuildCoreRoot(serverUrl));
	}

	static GameObject BuildCoreRoot(string serverUrl)
	{
		var root = Make(new[] { "GameCoreRoot" });
		GameObject userData = null;
		foreach (var m in CoreManagers) Make(m, root.transform);
		// UserDataManager sits switched off until UuIdManager has signed the device in (its _GoNext).
		userData = Make(new[] { "UserDataManager" }, root.transform);
		userData.SetActive(false);
		var uuid = root.transform.Find("UuIdManager");
		var goNext = Find("UuIdManager")?.GetField("_GoNext");
		if (uuid != null && goNext != null) goNext.SetValue(uuid.GetComponent(Find("UuIdManager")), userData);
		var http = root.transform.Find("HttpClient");
		if (http != null) Find("HttpClient").GetMethod("SetForceDomain").Invoke(http.GetComponent(Find("HttpClient")), new object[] { serverUrl });
		return root;
	}
}
