// The host's part for quests: what BattleMapScene and BattleScene hold (the scene's root controller, the
// singletons its scripts reach, the map's camera), and the map backgrounds the map loads: each holds the
// map's start point and one EnemySymbol per m_quest_map_symbol row of the map's symbol pattern.
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterQuest()
	{
		Scene("BattleMapScene", () =>
		{
			QuestCamera();
			Root<VirtualPad>();
			Root<StageEffectController>();
			Root<BattleCharacterList>();
			Root<FreeQuestManager>();
			Root<BattleMapScene>();
		});
		Scene("BattleScene", () => { QuestCamera(); Root<VirtualPad>(); Root<BattleCharacterList>(); Root<BattleStage>(); });

		// The map backgrounds (BackgroundManager.CreateBackground: "Bg/<a>_<b>/<name>"), with their symbols.
		MapBackground("bg_forest_map_1", 1);
		MapBackground("bg_forest_map_2", 2);
		Resources.RegisterPrefab("LocalData/BattleMapScene/symbol_parts", () =>
		{
			var go = new GameObject("symbol_parts");
			foreach (string name in new[] { "txt_ok", "txt_full", "Map_Signal_Rare", "Map_Signal_Help", "fx" }) Child(go, name);
			return go;
		});
	}

	/// <summary>The main camera with the CameraController the map and the battle follow the player with.</summary>
	static void QuestCamera()
	{
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.AddComponent<Camera>();
		Prefab.Fill(go.AddComponent<CameraController>());
	}

	/// <summary>A map background: its BattleMapPosInfo with the map's symbols (EnemySymbol._SymbolId = the row's symbol_no),
	/// placed in a row to the right of the start point.</summary>
	static void MapBackground(string name, params int[] symbols)
	{
		string[] parts = name.Split('_');
		Resources.RegisterPrefab("Bg/" + parts[0] + "_" + parts[1] + "/" + name, () =>
		{
			var go = new GameObject(name);
			var info = Child(go, "BattleMapPosInfo");
			for (int i = 0; i < symbols.Length; i++)
			{
				var symbol = Child(info, "symbol_" + symbols[i]);
				symbol.transform.localPosition = new Vector3(4f * (i + 1), 0f, 0f);
				symbol.SetActive(false);
				symbol.AddComponent<BoxCollider>();
				symbol.AddComponent<EnemySymbol>()._SymbolId = symbols[i];
				symbol.SetActive(true);
			}
			info.AddComponent<BattleMapPosInfo>();
			return go;
		});
	}
}
