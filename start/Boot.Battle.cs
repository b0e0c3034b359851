// The host's part for battles: what BattleScene holds (the quest camera, the UI root with the virtual pad, the
// singletons the battle's scripts reach, the effect pools, the drops' pools, the scene's root controller BattleStage with
// the inspector references it reads), and the battle's prefabs.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Boot
{
	static partial void RegisterBattle()
	{
		// The level-up effect a result's level-up shows on the player (PlayerCharacter.LvUpEffect).
		LocalBundle("BattleEffect", ("LevelUp_Chara_Fx", () => new GameObject("LevelUp_Chara_Fx")));
		// The mark over an enemy whose skill runs (EnemySkillManager.MakeSkillRunFxObj).
		Resources.RegisterPrefab("BattleEffect/skill_start_boss", () => new GameObject("skill_start_boss"));
		Scene("BattleScene", () =>
		{
			QuestCamera();
			QuestSceneCommon();
			var ui = GameObject.Find("UI Root");
			BattleSingletons(ui);
			DropPools(new GameObject("DropPools"));
			// The smoke an enemy comes out in and goes in once beaten (MonsterEvents' effects).
			var smoke = new GameObject("SmokePools");
			smoke.SetActive(false);
			foreach (string effect in new[] { "appearance_effect", "vanish_effect" }) EffectPool(smoke, effect, () => new GameObject(effect));
			smoke.SetActive(true);
			// The hits of the weapons on the bodies, checked by their bounds each frame.
			new GameObject("BattleCollManager").AddComponent<BattleCollManager>();
			QuestRoot<BattleStage>(stage =>
			{
				// The scene's view the battle's RPCs go through (BattleStage._ScenePhotonView).
				stage.gameObject.AddComponent<PhotonView>();
				// Set at run time (the player built when the battle starts), not in the scene.
				Object.DestroyImmediate(stage._playerOwn.gameObject);
				stage._playerOwn = null;
				stage.cameraController = CameraController.instance;
				// The pad and the attack buttons the battle shows once it starts are the UI root's.
				Object.DestroyImmediate(stage.virtualPad);
				stage.virtualPad = ui.transform.Find("VirtualPad").gameObject;
				Object.DestroyImmediate(stage.atackButtons);
				stage.atackButtons = ui.transform.Find("BattleInput").gameObject;
				stage.mainCamera = Camera.main;
			});
			// After the stage: on the scene's unload the players give back their effect managers before the pools go.
			EffectPools(new GameObject("EffectPools"));
			// The battle's menu (the back key: BattleStage.ShowMenuDialog → DialogManager.OpenBattleMenu): back to the game, or retire.
			TownDialog("prefab/dialog_body_battle_menu", () => QuestPart<dialog_body_battle_menu>("dialog_body_battle_menu", "btn_retire", "btn_back_to_game"));
		});
		// The battle backgrounds (BackgroundManager.CreateBackground) and the enemies of the stage data (PhotonManager.LoadPrefab).
		BattleBackground("bg_forest_battle");
		foreach (string enemy in new[] { "jellyfish", "jellyking" }) Resources.RegisterPrefab(enemy, () => EnemyPrefab(enemy));
	}

	/// <summary>A battle background: its BackgroundInfo with the area the characters move in, and the ground.</summary>
	static void BattleBackground(string name)
	{
		string[] parts = name.Split('_');
		Resources.RegisterPrefab("Bg/" + parts[0] + "_" + parts[1] + "/" + name, () =>
		{
			var go = new GameObject(name);
			var ground = Child(go, "ground");
			ground.layer = Constants.LAYER_GROUND;
			ground.AddComponent<BoxCollider2D>().size = new Vector2(24f, 6f);
			Prefab.Fill(go.AddComponent<BackgroundInfo>())._MovableAreaCollider.size = new Vector2(24f, 6f);
			return go;
		});
	}

	/// <summary>The managers a battle's scripts reach as singletons, each on its own object under the UI root.</summary>
	static void BattleSingletons(GameObject ui)
	{
		foreach (var type in new[] { typeof(EnemyManager), typeof(SkillManager), typeof(SkillMeter), typeof(CameraFx), typeof(PanelBattleContoroller),
			typeof(BattleChatManager), typeof(ComboLabel), typeof(BattleInput), typeof(PanelComboGuide), typeof(SummonsManager), typeof(CoinManager),
			typeof(DropManager), typeof(TouchPointer), typeof(BattleResultRanking) })
		{
			var go = Child(ui, type.Name);
			go.SetActive(false);
			BattleManagerParts(go, type);
			var manager = Prefab.Fill(go.AddComponent(type));
			// The enemies attacking at once, one player's (the inspector's value; ChangeMaxAttacker adds one a further player).
			if (manager is EnemyManager enemies) enemies._maxAttacker = enemies._maxAttackerDef = 3;
			// The skill gauge's sprite (SkillMeter collects the sprites under its gauges' parent).
			if (manager is SkillMeter meter)
				((GameObject)typeof(SkillMeter).GetField("_GaugesParent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(meter)).transform.GetChild(0).gameObject.AddComponent<UISprite>();
			// The four players' rows of the battle panel (a player's row is its player number's).
			if (manager is PanelBattleContoroller panel)
			{
				panel.battlePlayerUI = new BattlePlayerUI[4];
				for (int i = 0; i < 4; i++)
				{
					var row = panel.battlePlayerUI[i] = Prefab.Fill(Child(go, "battlePlayerUI_" + (i + 1)).AddComponent<BattlePlayerUI>());
					// The row's HP labels sit in its bottom area's group, which the result's ranking hides (DeactivateBottomArea).
					var hp = Child(Child(row.gameObject, "bottom"), "hp").transform;
					row.transform.Find("nowHpLabel").SetParent(hp, false);
					row.transform.Find("maxHpLabel").SetParent(hp, false);
				}
				// The local player's HP bar follows the player on the screen.
				panel._PlayerHPBar.gameObject.AddComponent<LinkUIToWorld>();
				var bar = panel._PlayerHPBar.transform;
				(bar.childCount > 0 ? bar.GetChild(0).gameObject : Child(bar.gameObject, "hp")).AddComponent<SwitcherRoot>();
			}
			// The attack buttons hold their pressed state while a finger is on them (the buttons' UIEventTrigger); the
			// state machines' input nodes find the buttons' owner by its tag.
			if (manager is BattleInput input)
			{
				go.tag = "ButtonGroup";
				// The skill button is one of the element variants under its switcher, whose parent is shown and hidden
				// with the buttons; the weapon icons and the skill icon are switchers' options.
				var skill = Child(go, "skill");
				input._skillElementSw.transform.SetParent(skill.transform, false);
				Object.DestroyImmediate(input._skillBtn.gameObject);
				foreach (string element in new[] { "01_Fire", "02_Freeze", "03_Volt", "04_Light", "05_Dark", "06_Normal" })
				{
					input._skillBtn = BattleSwitch(input._skillElementSw, element).AddComponent<UIButton>();
					input._skillBtn.gameObject.AddComponent<BoxCollider>();
				}
				BattleSkillParts(ui, input);
				BattleSwitch(input._skillIconSw, "main").AddComponent<UITexture>();
				BattleSwitch(input._skillIconSw, "sub").AddComponent<UITexture>();
				foreach (string weapon in new[] { "01_Sword", "02_Hummer", "03_Lance", "04_Knuckle", "05_Wand" })
				{
					BattleSwitch(input._mainWeaponSw, weapon);
					BattleSwitch(input._subWeaponSw, weapon);
				}
				input._mainAtkBtn.gameObject.AddComponent<BoxCollider>();
				input._subAtkBtn.gameObject.AddComponent<BoxCollider>();
				var main = input._mainAtkBtn.gameObject.AddComponent<UIEventTrigger>();
				main.onPress.Add(new EventDelegate(() => input.OnMainAtkButton(true)));
				main.onRelease.Add(new EventDelegate(() => input.OnMainAtkButton(false)));
				var sub = input._subAtkBtn.gameObject.AddComponent<UIEventTrigger>();
				sub.onPress.Add(new EventDelegate(() => input.OnSubAtkButton(true)));
				sub.onRelease.Add(new EventDelegate(() => input.OnSubAtkButton(false)));
			}
			// The four players' parts of the battle's damage ranking.
			if (manager is BattleResultRanking ranking)
			{
				var parts = new BattleResultRankingPart[4];
				for (int i = 0; i < 4; i++) parts[i] = Prefab.Fill(Child(go, "RankingPart_" + (i + 1)).AddComponent<BattleResultRankingPart>());
				Set(ranking, "RankingParts", parts);
			}
			// The pinch overlay is a sprite anchored to the UI camera.
			if (manager is CameraFx fx) ((GameObject)typeof(CameraFx).GetField("_HpPinch", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fx)).AddComponent<UISprite>();
			if (manager is DropManager drops) DropItems(drops);
			// The players the touch pointer and the players' rows follow are set at run time.
			if (manager is TouchPointer pointer)
			{
				Object.DestroyImmediate(pointer._player.gameObject);
				pointer._player = null;
				// The pointer's buttons are the battle's one BattleInput.
				Object.DestroyImmediate(pointer._BattleInput.gameObject);
				pointer._BattleInput = ui.transform.Find("BattleInput").GetComponent<BattleInput>();
			}
			if (manager is PanelBattleContoroller rows)
				foreach (var row in rows.battlePlayerUI) { Object.DestroyImmediate(row._player.gameObject); row._player = null; }
			// The combo guide is shown by the local player once it is in the battle.
			go.SetActive(!(manager is PanelComboGuide));
		}
	}

	/// <summary>An option of a switcher (SwitcherRoot shows one of its Switcher children by name).</summary>
	static GameObject BattleSwitch(SwitcherRoot root, string name)
	{
		var option = Child(root.gameObject, name);
		var switcher = option.AddComponent<Switcher>();
		switcher._Root = root;
		root._SwitcherList.Add(switcher);
		return option;
	}

	/// <summary>The children a manager finds by path or among its children as it wakes.</summary>
	static void BattleManagerParts(GameObject go, System.Type type)
	{
		if (type == typeof(ComboLabel))
		{
			// The combo count's label and the tweens of the count and its background.
			var combo = Child(go, "Combo");
			Child(combo, "Label").AddComponent<UILabel>();
			Child(combo, "bg_parent").AddComponent<TweenScale>();
			go.AddComponent<TweenPosition>();
			go.AddComponent<TweenScale>();
		}
	}

	/// <summary>
	/// The effect pools (GameObjectPool by name) the battle's characters take their effects from: "EffectManager" (the
	/// PlayerEffectManager each battle player carries), the damage labels, the hit effects, the critical/miss marks and the
	/// item-get effect. The tutorial battles can build the same pools with it.
	/// </summary>
	internal static void EffectPools(GameObject parent)
	{
		parent.SetActive(false);
		EffectPool(parent, "EffectManager", () => { var go = new GameObject("PlayerEffectManager"); Prefab.Values(go.AddComponent<PlayerEffectManager>()); return go; });
		EffectPool(parent, "damage_label", () => { var go = new GameObject("damage_label"); go.AddComponent<DamageLabel>()._TextMesh = go.AddComponent<EasyFontTextMesh>(); return go; });
		foreach (string hit in new[] { "hit_effect_slash", "hit_effect_beat", "hit_effect_magic", "hit_effect_fire", "hit_effect_ice", "hit_effect_ice_easy",
			"hit_effect_volt", "hit_effect_light", "hit_effect_dark" })
			EffectPool(parent, hit, () => { var go = new GameObject(hit); go.AddComponent<Animator>(); go.AddComponent<HitEffect>(); return go; });
		EffectPool(parent, "critical_miss_fx", () => { var go = new GameObject("critical_miss_fx"); Prefab.Fill(go.AddComponent<CriticalMissFx>()); return go; });
		EffectPool(parent, "item_get_fx", () => { var go = new GameObject("item_get_fx"); go.AddComponent<ItemGetFx>(); return go; });
		parent.SetActive(true);
	}

	static GameObjectPool EffectPool(GameObject parent, string name, System.Func<GameObject> build)
	{
		var prefab = Prefab.Template("prefab/pool/" + name, build);
		var pool = Child(parent, name).AddComponent<GameObjectPool>();
		Set(pool, "_poolName", name);
		Set(pool, "_prefab", prefab.transform);
		Set(pool, "_initialCount", 4);
		// Filled as soon as the battle scene is up (not a second later): the players take theirs as they spawn.
		Set(pool, "_runAfterDownload", true);
		return pool;
	}

	/// <summary>
	/// What a beaten enemy drops: the coins a combo scatters (CoinManager.Scatter takes them from the pool "coin"; the player's
	/// CoinSuction draws them in to the coin counter) and the item boxes a stage's kills drop (BattleStage.OnShowChest →
	/// ItemBoxManager, whose box bounces, opens and flies to the player and on to the drop counter).
	/// </summary>
	static void DropPools(GameObject parent)
	{
		parent.SetActive(false);
		EffectPool(parent, "coin", () => { var go = new GameObject("coin"); Prefab.Fill(go.AddComponent<Coin>()); return go; });
		var boxes = EffectPool(parent, "item_box", () =>
		{
			var go = new GameObject("item_box");
			var box = go.AddComponent<ItemBoxFx>();
			box._uiRoot = Child(go, "ui");
			box._uiNormal = Child(box._uiRoot, "normal");
			box._uiRare = Child(box._uiRoot, "rare");
			box._shadow = Child(go, "shadow");
			box._fxAnim = Child(box._uiRoot, "fx").AddComponent<Animator>();
			box._fxAnim.GetBehaviour<ItemBoxOpening>();
			return go;
		});
		parent.SetActive(true);
		new GameObject("ItemBoxManager").AddComponent<ItemBoxManager>()._Pool = boxes;
	}

	/// <summary>The drops DropManager spawns by name (BattleModel.ExeItem: the cure and skill-gauge items a combo gives), each
	/// picked up as the player comes near it.</summary>
	static void DropItems(DropManager drops)
	{
		drops.di = new[] { "cure_lv1", "cure_lv2", "cure_lv3", "cure_lv4", "cure_lv5", "skill_lv1", "skill_lv2", "skill_lv3" }.Select(name => new dropitem
		{
			name = name,
			go = Prefab.Template("prefab/drop/" + name, () =>
			{
				var go = new GameObject(name);
				var item = go.AddComponent<CureDropItemFx>();
				item._uiRoot = Child(go, "ui");
				item._checkDistance = 1f;
				return go;
			}),
		}).ToArray();
	}
}

/// <summary>The item box's open effect (its animator's states): the opening, the normal or the rare one, runs to its end and
/// goes on to Get_itemBox02, the state ItemBoxFx waits for before it draws the box in.</summary>
public class ItemBoxOpening : StateMachineBehaviour
{
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo info, int layerIndex)
	{
		if (info.normalizedTime >= 1f && (info.IsName("Get_itemBox") || info.IsName("Get_itemBoxRare_start"))) animator.Play("Get_itemBox02");
	}
}
