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
		// Each battle: the stage's background, the instructor's lines, then (the player in the stage, put into its idle) the enemies brought out,
		// all of them beaten by the player's attacks, and the instructor's last line; the chain's end ends the battle.
		LocalBundle("Tutorial",
			CommandChain("new_tutorial_scene_123", Background("bg_forest_battle"), SpeechLines(101, 2), PlayerReady, PlayerIdle, Enemies(10010011, 1), AllDown, SpeechLines(103, 1)),
			CommandChain("new_tutorial_scene_456", Background("bg_forest_battle"), SpeechLines(111, 1), PlayerReady, PlayerIdle, Enemies(10010011, 2), AllDown, SpeechLines(112, 1)),
			CommandChain("new_tutorial_scene_789", Background("bg_forest_battle"), SpeechLines(121, 1), PlayerReady, PlayerIdle, Enemies(10010021, 1), AllDown, SpeechLines(122, 1)),
			("TutorialParts_Town_Message", TownMessage));
		// The town plays the tutorial's town scenarios (TutorialTownUIManager) through the same panel.
		TownBodies.Add(town => ScenarioPanel());
		// The tutorial's draw is paid in core stones, asked first (DialogManager.OpenCoreStoneUseConfirm).
		TownBodies.Add(town => TownDialog("prefab/dialog_body_core_stone_use_confirm", CoreStoneUseConfirm));
		// The guidance towards the next quest a guided step's end shows (DialogManager.OpenAfterTutorial).
		TownBodies.Add(town => TownDialog("prefab/dialog_body_after_tutorial", AfterTutorialGuidance));
		// The news count the tutorial's end starts (TutorialTownUIManager.TutorialEndDialogCallback).
		TownBodies.Add(town =>
		{
			if (UnityEngine.Object.FindObjectOfType<NewsTownLabel>() == null) Prefab.Fill(Child(town.gameObject, "NewsTownLabel").AddComponent<NewsTownLabel>());
		});
		// The scenario manager (SceneManager.LoadAddScenarioScene) holds no scenario of its own: it loads the one named.
		Resources.RegisterPrefab("ScenarioManager", () => new GameObject("ScenarioManager").AddComponent<ScenarioSceneManager>().gameObject);
		ScenarioPrefabs.Add(CommandChain("main_scenario_005", SpeechLines(201, 3)));
		ScenarioPrefabs.Add(CommandChain("main_scenario_004", SpeechLines(211, 2)));
		ScenarioPrefabs.Add(CommandChain("main_scenario_004_end", SpeechLines(221, 2)));
		// The tutorial's additive scenes (SceneManager.LoadAddTutorialScene): the scene manager and the tutorial object, a
		// command chain waiting for the taps on the buttons the code hands it (AddInstanceDistionary).
		Resources.RegisterPrefab("Tutorial/TutorialSceneManager", () => new GameObject("TutorialSceneManager").AddComponent<TutorialSceneManager>().gameObject);
		// The guided town steps (TutorialTownUIManager): the menu's drawer, then its button; the screen it opens plays its own.
		ScenarioPrefabs.Add(CommandChain("scenario_tutorial_strdec_1", SpeechLines(231, 2)));
		ScenarioPrefabs.Add(CommandChain("scenario_tutorial_strdec_2", SpeechLines(241, 1)));
		TutorialObject("tutorial_town_resolve", Press("btn_equip"), Press("btn_Decomposition"));
		// The resolution (parts_body_decomposition), played over the open screen without fading: the training sword picked
		// and decided, the request sent and answered, its result dialog closed by itself; its end fades to the guide's next scenario.
		TutorialObject("tutorial_decompotion", NoFade, Press("SelectEquipButton"), Press("ExecButton"), Act("executeAPI"), Act("executeAPI_OK"), Act("FinishDialog"));
		TutorialObject("tutorial_town_powerup", Press("btn_equip"), Press("btn_Composition"));
		// The power-up (parts_body_power_up): the sword, then the material its list offers, the confirm, the result closed.
		TutorialObject("tutorial_power_up", NoFade, Press("SelectEquipButton"), Press("ExecButton"), Act("SetWaitMaterialList"), Act("MaterialButtonSet"),
			Press("SelectMaterialButton"), Press("ExecButton"), Act("SetWaitConfirmDialog"), Press("ConfirmButton"), Act("PowerUpFinish"));
		ScenarioPrefabs.Add(CommandChain("scenario_tutorial_strdec_success", SpeechLines(251, 1)));
		// After the second quest: the guide's lines, the drawer's equip change; the change screen's own (parts_body_equip_change):
		// a pause while it slides in, its camera and the main slot opened to it, the slot, the hammer the quest left (the one
		// icon left enabled), the change decided and sent (/tutorial/equip/change), the slots shown again once it is answered
		// (waitGuid), the screen's buttons back; its end fades to the guide's next line.
		ScenarioPrefabs.Add(CommandChain("scenario_tutorial_equip_1", SpeechLines(261, 2)));
		// The drawer's part ends without fading: the change screen loads its own part at once, and a fade's end would run the
		// new part's finish (TutorialSceneManager.finishAction is static) and destroy it.
		TutorialObject("tutorial_town_switch_equip", NoFade, Press("btn_equip"), Press("btn_EquipChenge"));
		TutorialObject("tutorial_first_equip_change", NoFade, Pause(1f), Act("cameraOn"), Act("iconMainEnabled"), Press("btnMain"), Press("btnDetail"),
			Act("enableExecBtn"), Press("btnRun"), Act("waitGuid"), Act("endTutorial"));
		ScenarioPrefabs.Add(CommandChain("scenario_tutorial_equip_success", SpeechLines(271, 1)));
		// After the third quest: the guide's lines, the drawer's evolution; the evolution's own (Panel_Evolution): the first
		// plate that evolves, the decide, the confirm (/tutorial/equip/evolution), the effect's end, the evolved equip's detail
		// closed; its end fades to the guide's next line.
		ScenarioPrefabs.Add(CommandChain("scenario_tutorial_equipevo_1", SpeechLines(281, 2)));
		TutorialObject("tutorial_town_evolve", Press("btn_equip"), Press("btn_Evolution"));
		TutorialObject("tutorial_first_evolution", NoFade, Press("PlateButton"), Press("EvolutionButton"), Press("DialogDoneButton"), Act("EndFx"),
			Press("ResultDoneButton"));
		ScenarioPrefabs.Add(CommandChain("scenario_tutorial_equipevo_success", SpeechLines(291, 1)));
		// After the fourth quest: the guide's lines, the skill drawer's skill set; the skill set's own (parts_body_skill_set2):
		// the first plate's empty slot, the soul the quest left, the decide, the set (/tutorial/equip/slot) and its confirm;
		// its end fades to the guide's next line, which leads to the skill drawer's composition.
		ScenarioPrefabs.Add(CommandChain("scenario_tutorial_soulset_1", SpeechLines(301, 2)));
		TutorialObject("tutorial_town_skill_attach", Press("btn_skill"), Press("btn_SkillChenge"));
		TutorialObject("tutorial_skill_set", NoFade, Act("WaitSkillSet"), Press("SelectSkillButton"), Press("ExecButton"), Act("SetWSetSkillActive"),
			Press("SelectSetSkillButton"), Press("ExecButton"), Act("WaitConfirmButton"), Press("ConfirmButton"), Act("SetWindowActive"), Press("ConfirmButton2"));
		ScenarioPrefabs.Add(CommandChain("scenario_tutorial_soulset_2", SpeechLines(311, 1)));
		TutorialObject("tutorial_town_skill_compose", Press("btn_skill"), Press("btn_SkillComposition"));
		// The composition's own (parts_body_skill_composition2), played over it without fading: the slot holding the soul
		// set just before picked as the base and decided, the held soul as the material and decided, the confirm
		// (/tutorial/skill/composite), the result closed; its end fades to the guide's next scenario.
		TutorialObject("tutorial_skill_composition", NoFade, Act("WaitEquipComposition"), Press("SelectSkillButton"), Press("ExecButton"),
			Act("WaitSetMaterialSkill"), Press("SelectMaterialSkillButton"), Press("ExecButton"), Act("WaitConfirmButton"), Press("ConfirmButton"),
			Act("WaitSkillCompositionResult"), Press("SkillCompositionResultConfirmButton"));
		TutorialObject("tutorial_town_switch_gatya", Press("btn_gatya"));
		TutorialObject("tutorial_first_gacha", Press("GachaButton"), Press("GachaButton2"));
		LocalBundle("Scenario", ScenarioPrefabs);
	}

	/// <summary>
	/// The tutorial battle scene: what a battle's scene holds (the camera, the UI root with the pad, the battle's singletons
	/// with the attack buttons, the effect pools, the character list), the scenario panel the commands speak through, the
	/// offline battle stage, and the tutorial scene manager (which loads the battle's prefab).
	/// </summary>
	static void TutorialBattleScene()
	{
		QuestCamera();
		QuestSceneCommon();
		ScenarioPanel();
		// The enemies beaten are counted through it (EnemyCharacter.OnDeathMoment).
		Root<FreeQuestManager>();
		BattleSingletons(GameObject.Find("UI Root"));
		// The smoke an enemy comes out in once the battle has begun and goes in once beaten (MonsterEvents: its effects' pools).
		var smoke = new GameObject("TutorialEffectPools");
		smoke.SetActive(false);
		foreach (string effect in new[] { "appearance_effect", "vanish_effect" }) EffectPool(smoke, effect, () => new GameObject(effect));
		smoke.SetActive(true);
		// The hits of the weapons on the bodies, checked by their bounds each frame.
		new GameObject("BattleCollManager").AddComponent<BattleCollManager>();
		QuestRoot<TutorialBattleStage>(stage =>
		{
			// Shown only when the stage opens them (the result, the menu, the continue and message dialogs, the wave's UI).
			foreach (var shown in new Component[] { stage.battleContinueDialog, stage.messageDialog, stage.waveUIController })
				shown.gameObject.SetActive(false);
			foreach (var shown in new[] { stage.panelResultNewUI, stage._Menu, stage.loadingDialog }) shown.SetActive(false);
			// Set at run time (the player made when the stage is up), or the scene's own camera.
			UnityEngine.Object.DestroyImmediate(stage._playerOwn.gameObject);
			stage._playerOwn = null;
			UnityEngine.Object.DestroyImmediate(stage.cameraController.gameObject);
			stage.cameraController = CameraController.instance;
			UnityEngine.Object.DestroyImmediate(stage.mainCamera.gameObject);
			stage.mainCamera = Camera.main;
		});
		// After the stage: on the scene's unload the players give back their effect managers before the pools go.
		EffectPools(new GameObject("EffectPools"));
		// The scene's manager holds no prefab of its own: it instantiates the one the dispatcher named.
		new GameObject("TutorialSceneManager").AddComponent<TutorialSceneManager>();
	}

	/// <summary>Switches the stage's background (TutorialCommand_BGSet).</summary>
	static Action<GameObject> Background(string name) => go => go.AddComponent<TutorialCommand_BGSet>().bgName = name;

	/// <summary>Waits until the local player is in the stage (TutorialCommand_WaitToPlayerCreate).</summary>
	static readonly Action<GameObject> PlayerReady = go => go.AddComponent<TutorialCommand_WaitToPlayerCreate>();

	/// <summary>Puts the local player into its machine's "idle", where it moves and attacks (Command_SetPlayerState).</summary>
	static readonly Action<GameObject> PlayerIdle = go => go.AddComponent<Command_SetPlayerState>();

	/// <summary>Brings count enemies of the id out in the stage (TutorialCommand_EnableEnemy), with their master HP.</summary>
	static Action<GameObject> Enemies(int id, int count) => go =>
	{
		var enemies = go.AddComponent<TutorialCommand_EnableEnemy>();
		enemies.enemyId = id;
		enemies.count = count;
		enemies.formationSize = count > 1 ? 1f : 0f;
	};

	/// <summary>Waits until none of the enemies brought out is left standing (TutorialCommand_If: fewer than one active).</summary>
	static readonly Action<GameObject> AllDown = go =>
	{
		var check = go.AddComponent<TutorialCommand_If>();
		check.ifType = TutorialCommand_If.COMMAND_IFTYPE.LOW_ACTIVE_ENEMY;
		check.if_value = 1;
	};

	/// <summary>
	/// The welcome message the weapon NPC holds on the town's first visit (TutorialTownUIManager, afterThreeYears): a
	/// dialog_body_tutorial of one page (title, text, picture) whose OK closes it.
	/// </summary>
	static GameObject TownMessage()
	{
		var go = new GameObject("TutorialParts_Town_Message");
		// The gacha's end keeps it hidden by its panel's alpha until the entrance dialog closes (TutorialEndDialogCallback).
		go.AddComponent<UIPanel>();
		foreach (string label in new[] { "lbl_title", "lbl_desc", "lbl_ok" }) Child(go, label).AddComponent<UILabel>();
		Child(go, "texture").AddComponent<UITexture>();
		var ok = Child(go, "btn_ok");
		ok.AddComponent<BoxCollider>();
		var button = ok.AddComponent<UIButton>();
		var dialog = go.AddComponent<dialog_body_tutorial>();
		dialog.titleList.Add("ようこそウォーヘッドへ");
		dialog.descList.Add("クエストで腕を磨き、装備を整えよう。");
		dialog.textureList.Add(Resources.Load<Texture>("Tutorial/TutorialParts_Town_Message"));
		button.onClick.Add(new EventDelegate(dialog, nameof(dialog_body_tutorial.OnNextPage)));
		Prefab.Fill(dialog);
		return go;
	}

	/// <summary>The guidance after a tutorial step: two lines for the tutorial's end (its first), two for a step's end.</summary>
	static GameObject AfterTutorialGuidance()
	{
		var go = new GameObject("dialog_body_after_tutorial");
		var guidance = go.AddComponent<dialog_body_after_tutorial>();
		string[] lines = { "チュートリアルは終わりです。", "クエスト受付からクエストに出発しよう。", "準備ができたら、", "クエスト受付から次のクエストに出発しよう。" };
		for (int i = 0; i < lines.Length; i++)
		{
			var label = Child(go, "lbl_txt_" + (i + 1));
			label.AddComponent<UILabel>().text = lines[i];
			guidance.labelObjs.Add(label);
		}
		Prefab.Fill(guidance);
		return go;
	}

	/// <summary>The core stones' use confirm: the stones held, the message whose &lt;num&gt; it fills, the law notice's link.</summary>
	static GameObject CoreStoneUseConfirm()
	{
		var go = Prefab.Make<dialog_body_core_stone_use_confirm>("lbl_core_stone_num", "lbl_message");
		go.transform.Find("lbl_message").GetComponent<UILabel>().text = "解析ストーンを<num>個使用します。";
		var law = Child(go, "parts_btn_law_info");
		law.AddComponent<BoxCollider>();
		law.AddComponent<UIButton>();
		return go;
	}

	/// <summary>The main camera with the CameraController the scenario and the battle follow.</summary>
	static CameraController ScenarioCamera()
	{
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.AddComponent<Camera>();
		return Prefab.Fill(go.AddComponent<CameraController>());
	}

	/// <summary>The scenario panel: the speech balloon and the monologue (name, text, next mark), the title and the fade.
	/// A balloon's speaker is the scenario character of the line said (Command_SetMessage): the panel holds none.</summary>
	static Panel_Scenario ScenarioPanel()
	{
		var go = new GameObject(nameof(Panel_Scenario));
		go.SetActive(false);
		var panel = Prefab.Fill(go.AddComponent<Panel_Scenario>());
		foreach (var talk in new[] { panel._fukidashi, panel._monolog }) { UnityEngine.Object.DestroyImmediate(talk.targetCharacter.gameObject); talk.targetCharacter = null; }
		// The balloon takes the tap that sends the speech on (Command_SetMessage reads the touch).
		panel._fukidashi.gameObject.AddComponent<BoxCollider>();
		go.SetActive(true);
		return panel;
	}

	/// <summary>The story scenarios (category "Scenario"); other areas add the ones their scenes play (a town scenario's
	/// m_town_scenario.scene) before the list is first loaded.</summary>
	public static readonly System.Collections.Generic.List<(string name, Func<GameObject> build)> ScenarioPrefabs = new System.Collections.Generic.List<(string name, Func<GameObject> build)>();

	/// <summary>A bundle's local list (ResourceManager.getLocalAssetsPath): the prefabs it carries, by name.</summary>
	static void LocalBundle(string category, params (string name, Func<GameObject> build)[] prefabs) => LocalBundle(category, new System.Collections.Generic.List<(string name, Func<GameObject> build)>(prefabs));

	static void LocalBundle(string category, System.Collections.Generic.List<(string name, Func<GameObject> build)> prefabs)
	{
		Resources.RegisterPrefab("AssetBundlePrefab/" + category + "_AssetBundlePrefab", () =>
		{
			var go = new GameObject(category + "_AssetBundlePrefab");
			var list = go.AddComponent<AssetBundlePrefab>();
			list.prefabs = prefabs.ConvertAll(p => (UnityEngine.Object)Prefab.Template("AssetBundle/" + category + "/" + p.name, p.build)).ToArray();
			return list.gameObject;
		});
	}

	/// <summary>A command chain: the commands in order on one object named as the prefab.</summary>
	public static (string name, Func<GameObject> build) CommandChain(string name, params Action<GameObject>[] commands) => (name, () =>
	{
		var go = new GameObject(name);
		foreach (var add in commands) add(go);
		return go;
	});

	/// <summary>A tutorial object (Resources "Tutorial/TutorialObject/NAME"): its command chain.</summary>
	static void TutorialObject(string name, params Action<GameObject>[] commands) =>
		Resources.RegisterPrefab("Tutorial/TutorialObject/" + name, CommandChain(name, commands).build);

	/// <summary>Waits for the tap on the button the code handed the tutorial under key (TutorialCommand_IfPress).</summary>
	static Action<GameObject> Press(string key) => go =>
	{
		var press = go.AddComponent<TutorialCommand_IfPress>();
		press.useInstanceDictionary = true;
		press.instanceKey = key;
	};

	/// <summary>Waits the seconds given (TutorialCommand_Wait).</summary>
	static Action<GameObject> Pause(float seconds) => go => go.AddComponent<TutorialCommand_Wait>().time = seconds;

	/// <summary>A tutorial object played without fading in and out (UITutorialObjectParam).</summary>
	static readonly Action<GameObject> NoFade = go => go.AddComponent<UITutorialObjectParam>()._InOutFade = false;

	/// <summary>Waits until the code offers the action under key, then runs it (TutorialCommand_ExecuteActionDictionary).</summary>
	static Action<GameObject> Act(string key) => go => go.AddComponent<TutorialCommand_ExecuteActionDictionary>().actionKey = key;

	/// <summary>Speech rows id .. id+count-1 of m_scenario_speech, shown one by one, each sent on by a tap.</summary>
	public static Action<GameObject> SpeechLines(int id, int count) => go =>
	{
		go.AddComponent<Command_MessageID>().id = id;
		go.AddComponent<Command_SetMessage>().speechCount = count;
	};

}
