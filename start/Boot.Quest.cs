// The host's part for quests: what BattleMapScene and BattleScene hold (the scene's root controller, the
// singletons its scripts reach, the map's camera, the UI root), and the prefabs the map and the battle load:
// the map backgrounds (each holds the map's symbols, one EnemySymbol per m_quest_map_symbol row of the map's
// symbol pattern), the symbols' art, the stage effects, the player seed that PUN instantiates and the player.
using UnityEngine;

public static partial class Boot
{
	/// <summary>The stage effects StageEffectController plays by name (its inspector's list).</summary>
	static readonly string[] StageEffects = { "Quest_start", "Quest_fail", "14_Panel_Quest_clear_fx_02", "parts_NextRound_fx", "Battle_start" };

	static partial void RegisterQuest()
	{
		Scene("BattleMapScene", () =>
		{
			QuestCamera();
			QuestSceneCommon();
			Root<FreeQuestManager>();
			QuestRoot<BattleMapScene>(map =>
			{
				// The symbols are the map background's; the result panel shows once the quest is cleared.
				Object.DestroyImmediate(map.enemySymbol.gameObject);
				map.enemySymbol = null;
				map._ResultPanel.gameObject.SetActive(false);
				map.btn_menu.gameObject.AddComponent<BoxCollider>();
			});
			// The map's menu (DialogManager.OpenBattleMapMenu): the shop, close and retire buttons its inspector binds.
			QuestDialog("prefab/dialog_body_battle_map_menu", () =>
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
		});
		Scene("BattleScene", () => { QuestCamera(); QuestSceneCommon(); Root<BattleStage>(); });

		// The map backgrounds (BackgroundManager.CreateBackground: "Bg/<a>_<b>/<name>" in the bundle prefab_<a>_<b>), with their symbols.
		MapBackground("bg_forest_map_1", 1);
		MapBackground("bg_forest_map_2", 2);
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
				Child(go, "location").AddComponent<locationIconList>();
				go.AddComponent<Animator>();
				return go;
			});
	}

	/// <summary>A dialog body in DialogManager's prefab list (the GameCoreRoot prefab's list), added once.</summary>
	static void QuestDialog(string path, System.Func<GameObject> build)
	{
		var dialogs = SingletonExecInEdit<DialogManager>.instance;
		var prefab = Prefab.Template(path, build);
		if (!dialogs._GoPrefabList.Contains(prefab)) dialogs._GoPrefabList.Add(prefab);
	}

	/// <summary>A scene root whose references are filled, then mended before it wakes.</summary>
	static T QuestRoot<T>(System.Action<T> mend) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T component = Prefab.Fill(go.AddComponent<T>());
		mend(component);
		go.SetActive(true);
		return component;
	}

	/// <summary>What the map and the battle scenes both hold: the UI root with the virtual pad (as the town holds it), the stage
	/// effects, the character list.</summary>
	static void QuestSceneCommon()
	{
		var uiRoot = new GameObject("UI Root");
		uiRoot.AddComponent<UIRoot>();
		TownPad(uiRoot);
		QuestRoot<StageEffectController>(effects => effects._TextStageEffectPrefabList = new TextAsset(string.Join("\n", StageEffects)));
		Root<BattleCharacterList>();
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

	/// <summary>A map background: its BackgroundInfo, and a BattleMapPosInfo holding the map's symbols (EnemySymbol._SymbolId =
	/// the row's symbol_no), placed in a row to the right of the start point.</summary>
	static void MapBackground(string name, params int[] symbols)
	{
		string[] parts = name.Split('_');
		Resources.RegisterPrefab("Bg/" + parts[0] + "_" + parts[1] + "/" + name, () =>
		{
			var go = new GameObject(name);
			Prefab.Fill(go.AddComponent<BackgroundInfo>());
			var info = Child(go, "BattleMapPosInfo");
			for (int i = 0; i < symbols.Length; i++)
			{
				var symbol = Child(info, "symbol_" + symbols[i]);
				symbol.transform.localPosition = new Vector3(4f * (i + 1), 0f, 0f);
				symbol.AddComponent<BoxCollider>();
				symbol.AddComponent<EnemySymbol>()._SymbolId = symbols[i];
			}
			info.AddComponent<BattleMapPosInfo>();
			return go;
		});
	}
}
