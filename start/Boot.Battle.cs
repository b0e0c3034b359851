// The host's part for battles: what BattleScene holds (the quest camera, the UI root with the virtual pad, the
// singletons the battle's scripts reach, the effect pools, the scene's root controller BattleStage with the
// inspector references it reads), and the battle's prefabs.
using System.Reflection;
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterBattle()
	{
		Scene("BattleScene", () =>
		{
			QuestCamera();
			QuestSceneCommon();
			var ui = GameObject.Find("UI Root");
			BattleSingletons(ui);
			EffectPools(new GameObject("EffectPools"));
			QuestRoot<BattleStage>(stage =>
			{
				// Set at run time (the player built when the battle starts), not in the scene.
				stage._playerOwn = null;
				stage.cameraController = CameraController.instance;
				stage.mainCamera = Camera.main;
			});
		});
	}

	/// <summary>The managers a battle's scripts reach as singletons, each on its own object under the UI root.</summary>
	static void BattleSingletons(GameObject ui)
	{
		foreach (var type in new[] { typeof(EnemyManager), typeof(SkillManager), typeof(SkillMeter), typeof(CameraFx), typeof(PanelBattleContoroller),
			typeof(BattleChatManager), typeof(ComboLabel), typeof(BattleInput), typeof(PanelComboGuide), typeof(SummonsManager), typeof(CoinManager),
			typeof(DropManager), typeof(TouchPointer) })
		{
			var go = Child(ui, type.Name);
			go.SetActive(false);
			Prefab.Fill(go.AddComponent(type));
			go.SetActive(true);
		}
	}

	/// <summary>
	/// The effect pools (GameObjectPool by name) the battle's characters take their effects from: "EffectManager" (the
	/// PlayerEffectManager each battle player carries), the damage labels, hit effects, critical/miss marks, coins and the
	/// vanish effect. The tutorial battles use the same pools.
	/// </summary>
	internal static void EffectPools(GameObject parent)
	{
		parent.SetActive(false);
		EffectPool(parent, "EffectManager", () => { var go = new GameObject("PlayerEffectManager"); Prefab.Values(go.AddComponent<PlayerEffectManager>()); return go; });
		EffectPool(parent, "damage_label", () => { var go = new GameObject("damage_label"); go.AddComponent<DamageLabel>()._TextMesh = go.AddComponent<EasyFontTextMesh>(); return go; });
		foreach (string hit in new[] { "hit_effect_slash", "hit_effect_beat", "hit_effect_magic", "hit_effect_fire", "hit_effect_ice", "hit_effect_ice_easy",
			"hit_effect_volt", "hit_effect_light", "hit_effect_dark" })
			EffectPool(parent, hit, () => { var go = new GameObject(hit); go.AddComponent<HitEffect>(); return go; });
		EffectPool(parent, "critical_miss_fx", () => { var go = new GameObject("critical_miss_fx"); Prefab.Fill(go.AddComponent<CriticalMissFx>()); return go; });
		EffectPool(parent, "item_get_fx", () => new GameObject("item_get_fx"));
		parent.SetActive(true);
	}

	static void EffectPool(GameObject parent, string name, System.Func<GameObject> build)
	{
		var prefab = Prefab.Template("prefab/pool/" + name, build);
		var pool = Child(parent, name).AddComponent<GameObjectPool>();
		BattleSet(pool, "_poolName", name);
		BattleSet(pool, "_prefab", prefab.transform);
		BattleSet(pool, "_initialCount", 4);
	}

	/// <summary>An inspector value a script keeps private.</summary>
	static void BattleSet(object target, string field, object value)
	{
		for (var type = target.GetType(); type != null; type = type.BaseType)
		{
			var f = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new System.MissingFieldException(target.GetType().Name, field);
	}
}
