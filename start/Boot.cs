// The host's part: what the scenes and prefabs of the Unity project would hold. Scenes and
// prefabs are not written: each scene name is bound to the root controllers the scene holds, and
// each prefab that the scripts load is built from the components it carries. The references a
// prefab sets in the inspector are filled by Prefab.Fill with plain child objects.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Boot
{
	/// <summary>Registers every scene and the prefabs the boot loads with the player loop.</summary>
	public static void Register(string serverUrl)
	{
		Scene("InitScene", () => { Root<InitScene>(); Root<GameCoreInstantiator>(); MainCamera(); });
		Scene("BlankScene", MainCamera);

		Resources.RegisterPrefab("GameCoreRoot", () => CoreRoot(serverUrl));
		Resources.RegisterPrefab("LocalData/Loading/Panel_NowLoading_Anime_Black", LoadingScreen);
		Resources.RegisterPrefab("prefab/parts_network_access", () => Prefab.Make<parts_network_access>("lbl_CommunicatinNow", "spr_Time", "spr_Grd"));
		// Each area's scenes and prefabs (start/Boot.<Area>.cs).
		RegisterTitle();
		RegisterTutorial();
		RegisterTown();
		RegisterQuest();
		RegisterBattle();
		RegisterEquipment();
		RegisterEconomy();
		RegisterSocial();
		RegisterDebug();
	}

	/// <summary>What each area adds to the town scene (its body managers into TownUIManager._UIBodyManagerList, and
	/// the bodies and parts they hold); start/Boot.Town.cs runs each when it builds the town.</summary>
	public static readonly System.Collections.Generic.List<Action<TownUIManager>> TownBodies = new System.Collections.Generic.List<Action<TownUIManager>>();

	static partial void RegisterTitle();
	static partial void RegisterTutorial();
	static partial void RegisterTown();
	static partial void RegisterQuest();
	static partial void RegisterBattle();
	static partial void RegisterEquipment();
	static partial void RegisterEconomy();
	static partial void RegisterSocial();
	static partial void RegisterDebug();

	static void Scene(string name, Action build) => PlayerLoop.RegisterScene(name, build);

	/// <summary>A scene root: its references are set before it wakes, as a scene file sets them.</summary>
	static T Root<T>() where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T component = Prefab.Fill(go.AddComponent<T>());
		go.SetActive(true);
		return component;
	}

	static void MainCamera()
	{
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.AddComponent<Camera>();
	}

	/// <summary>The GameCoreRoot prefab: the root, the UI camera, and one child per manager.</summary>
	static GameObject CoreRoot(string serverUrl)
	{
		var root = new GameObject("GameCoreRoot");
		var uiCamera = Child(root, "UICamera");
		var camera = uiCamera.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		uiCamera.AddComponent<UICamera>();

		// UserDataManager stays switched off until UuIdManager has signed the device in (its _GoNext).
		var userData = Child(root, "UserDataManager");
		userData.SetActive(false);
		Prefab.Fill(userData.AddComponent<UserDataManager>());

		Manager<SceneManager>(root);
		var ui = Manager<UiManager>(root);
		ui._UiCamera = camera;
		// The blocker (UiManager.SetBlocker: a page, a load, a novel) holds the game's Blocker: while it shows, the
		// touch manager takes no touch and no back key. It shows only when set.
		ui._Blocker.SetActive(false);
		ui._Blocker.AddComponent<Blocker>();
		var dialogs = Manager<DialogManager>(root);
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("prefab/parts_network_access"), dialogs.transform.Find("_blockerObj"));
		// The dialog frame is its own panel (a dialog opened over another is drawn above its panel). It opens and closes by its
		// own transition (scaled in and out, its contents faded out), whose ends call onOpen and onClose (which destroys it).
		dialogs._PartsDialogBasePrefab = Prefab.Template("prefab/parts_dialog_base", () =>
		{
			var go = Prefab.Make<parts_dialog_base>("lbl_title", "lbl_body", "btn_yes", "btn_no", "btn_close", "lbl_btn_yes", "lbl_btn_no", "grid");
			go.AddComponent<UIPanel>();
			go.transform.Find("grid").gameObject.AddComponent<UIWidget>();
			var frame = go.GetComponent<parts_dialog_base>();
			frame._TransitionMode = UIParts2.TransitionMode.custom_transition;
			foreach (string flag in new[] { "_DialogMoveInScaleFlag", "_DialogMoveOutScaleFlag" })
				typeof(parts_dialog_base).GetField(flag, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(frame, true);
			return go;
		}).GetComponent<parts_dialog_base>();
		dialogs._GoPrefabList.Add(Prefab.Template("prefab/dialog_body_agreement_confirm", AgreementDialog));
		dialogs._GoPrefabList.Add(Prefab.Template("prefab/dialog_body_wifi_confirm", () => Prefab.Make<dialog_body_wifi_confirm>()));
		dialogs._GoPrefabList.Add(Prefab.Template("prefab/dialog_TakeoverCode", MigrationDialog));
		dialogs._GoPrefabList.Add(Prefab.Template("prefab/dialog_body_top_support", TopSupportDialog));
		dialogs._GoPrefabList.Add(Prefab.Template("prefab/dialog_body_CacheClear", () => Prefab.Make<dialog_body_CacheClear>()));
		Manager<FadeManager>(root);
		root.transform.Find("FadeManager/_GUILayer").gameObject.AddComponent<GUITexture>();
		Manager<SoundManager>(root);
		var api = Manager<GameApiManager>(root);
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("prefab/parts_network_access"), api.transform);
		Manager<HttpClient>(root).SetForceDomain(serverUrl);
		Child(Manager<MasterDB>(root).gameObject, "display");
		Manager<DownloadManager>(root);
		Manager<InputManager>(root);
		Manager<ResourceManager>(root);
		Manager<BuildEnvironment>(root);
		Manager<DebFuncManager>(root);
		Manager<AchievementHelper>(root);
		Manager<PhotonStatus>(root);
		Manager<PhotonIpAddress>(root);
		Manager<BackgroundManager>(root);
		Manager<NameLabelManager>(root);
		PlayerPools(root);
		Manager<JoinBattleList>(root);
		Manager<EndOfFrame>(root);
		Child(root, "FrameRate").AddComponent<BoxCollider>();
		Prefab.Fill(root.transform.Find("FrameRate").gameObject.AddComponent<FrameRate>());
		Manager<TapJoyManager>(root);
		Manager<FiveRocksManager>(root);
		Manager<AdjustInitializer>(root);
		Manager<HockeyAppLoader>(root);
		// The shop stays closed until it is opened (the back key goes to the shop while its root shows).
		Manager<ItemShop>(root).shopRoot.SetActive(false);
		// The web view component is made by WebView.Init when a page first opens (with the game's handlers on it).
		var web = Manager<WebView>(root);
		UnityEngine.Object.DestroyImmediate(web.uniWebView.gameObject);
		web.uniWebView = null;
		Manager<UuIdManager>(root)._GoNext = userData;
		root.AddComponent<GameCoreRoot>()._PlayerArrow = Manager<PlayerArrow>(root).gameObject;
		return root;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T Manager<T>(GameObject root) where T : Component => Prefab.Fill(Child(root, typeof(T).Name).AddComponent<T>());
}

/// <summary>Builds the objects that a prefab's inspector references point at.</summary>
public static class Prefab
{
	/// <summary>A prefab registered under a path, as the template that Instantiate copies.</summary>
	public static GameObject Template(string path, Func<GameObject> build)
	{
		Resources.RegisterPrefab(path, build);
		return Resources.Load<GameObject>(path);
	}

	/// <summary>
	/// A prefab holding one component, its references filled, and the named widgets it looks up
	/// by name (lbl_* labels, spr_* sprites, btn_* buttons, tex_* textures, obj_* objects).
	/// </summary>
	public static GameObject Make<T>(params string[] widgets) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		foreach (string name in widgets)
		{
			var child = new GameObject(name);
			child.transform.SetParent(go.transform, false);
			if (name.StartsWith("lbl_")) child.AddComponent<UILabel>();
			else if (name.StartsWith("spr_")) child.AddComponent<UISprite>();
			else if (name.StartsWith("tex_")) child.AddComponent<UITexture>();
			else if (name.StartsWith("btn_")) { child.AddComponent<BoxCollider>(); child.AddComponent<UIButton>(); }
			else if (name == "grid") child.AddComponent<UIGrid>();
		}
		Fill(go.AddComponent<T>());
		return go;
	}

	/// <summary>
	/// Gives each unset inspector reference of the component (a public or [SerializeField] field
	/// of the game's own class holding a GameObject or a component) a child object of its name:
	/// a GameObject with one child (the icon or frame the scripts reach through GetChild(0)), or an
	/// object carrying the component. A reference to a prefab (a field named *Prefab) points at a
	/// template that Instantiate copies.
	/// </summary>
	public static T Fill<T>(T component, int depth = 0) where T : Component
	{
		for (Type type = component.GetType(); type != null && type.Assembly == typeof(GameCoreRoot).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
				if (!serialized || field.IsNotSerialized || field.IsInitOnly) continue;
				Type t = field.FieldType;
				if (Serialized(t)) field.SetValue(component, Create(t, field.GetValue(component), 1));
				bool isObject = t == typeof(GameObject);
				bool isComponent = typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters;
				if (!isObject && !isComponent) continue;
				if (field.GetValue(component) is UnityEngine.Object set && set != null) continue;

				Func<GameObject> build = () =>
				{
					var go = new GameObject(field.Name);
					go.SetActive(false); // woken once its own references are set and it sits under its parent
					if (isObject) new GameObject("icon").transform.SetParent(go.transform, false);
					else if (t != typeof(Transform) && depth < 3) Fill(go.AddComponent(t), depth + 1);
					return go;
				};
				GameObject target;
				if (field.Name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase))
				{
					target = Template("prefab/" + type.Name + "/" + field.Name, () => { var go = build(); go.SetActive(true); return go; });
				}
				else
				{
					target = build();
					target.transform.SetParent(component.transform, false);
					target.SetActive(true);
				}
				field.SetValue(component, isObject ? (object)target : t == typeof(Transform) ? target.transform : target.GetComponent(t));
			}
		}
		// The editor collects a screen part's named widgets into its saved lists.
		if (component is UICollecter2 collecter) collecter.SetList();
		return component;
	}

	/// <summary>Only the serialized values a saved prefab holds (lists, arrays, [Serializable] classes), the object references left as set.</summary>
	public static T Values<T>(T component) where T : Component
	{
		for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly && Serialized(field.FieldType))
					field.SetValue(component, Create(field.FieldType, field.GetValue(component), 1));
		return component;
	}

	/// <summary>A type Unity's serializer writes out: a [Serializable] class, or an array or list.</summary>
	static bool Serialized(Type t) =>
		t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
		|| (t.IsClass && t.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
			&& t != typeof(string) && t.GetConstructor(Type.EmptyTypes) != null);

	/// <summary>
	/// What a saved prefab holds where a serialized class field was left unset: an empty array or
	/// list, or an instance whose own serialized class fields are filled the same way (Unity
	/// stops at seven levels).
	/// </summary>
	static object Create(Type t, object value, int depth)
	{
		if (value == null) value = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t);
		if (depth >= 7 || t.IsArray || t.IsGenericType) return value;
		foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly
				&& Serialized(field.FieldType))
				field.SetValue(value, Create(field.FieldType, field.GetValue(value), depth + 1));
		}
		return value;
	}
}
