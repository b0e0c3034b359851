// The host's part for the player character, shared by the town, the map and the battles: the PlayerSeed prefab
// (the networked placeholder PhotonNetwork.Instantiate makes: PhotonView, NetworkCharacter, the shadow), the Player
// prefab PlayerObjectPool spawns the body from (PlayerCharacter with its state machine and PlayerEvents, the state
// and skill switchers, the weapon and body groups, the shaker the skeleton hangs on, the link transforms and hit
// boxes), the skeleton PlayerSkeletonPool hands out (its Spine components and bone positions, art blank), and the
// effect pool "EffectManager" a battle player takes its PlayerEffectManager from.
using UnityEngine;

public static partial class Boot
{
	static void RegisterPlayer()
	{
		Resources.RegisterPrefab("PlayerSeed", PlayerSeedPrefab);
		Resources.RegisterPrefab("Player", PlayerPrefab);
		Resources.RegisterPrefab("Player/skeleton_man", () => SkeletonPrefab("skeleton_man"));
		Resources.RegisterPrefab("Player/skeleton_woman", () => SkeletonPrefab("skeleton_woman"));
		// The skills' prefabs (category "prefab_skill", a served bundle whose assets are these placeholders): the start effect
		// PlayerSkillSwitcher loads in a battle, the active skills' effects (m_skill.effect_prefab) and the passives' common one.
		Resources.RegisterPrefab("Skill/Effect/skill_start", () => new GameObject("skill_start"));
		Resources.RegisterPrefab("skill_slash", () => SkillPrefab<VoltSlashSkillFx>("skill_slash"));
		Resources.RegisterPrefab("skill_smash", () => SkillPrefab<EarthQuakeSkillFx>("skill_smash"));
		Resources.RegisterPrefab("passive_common", () => { var go = new GameObject("passive_common"); Prefab.Values(go.AddComponent<PassiveCommonSkillFx>()); return go; });
	}

	/// <summary>The player pools of the GameCoreRoot prefab: the bodies (PlayerObjectPool loads "Player") and the skeletons.</summary>
	static void PlayerPools(GameObject root)
	{
		Manager<PlayerObjectPool>(root);
		var skeletons = Manager<PlayerSkeletonPool>(root);
		skeletons.MalePlayerPrefab = Resources.Load<GameObject>("Player/skeleton_man");
		skeletons.FemalePlayerPrefab = Resources.Load<GameObject>("Player/skeleton_woman");
		// The arrow over the local player (PointerArrowManager hands its one arrow to the player).
		Manager<PointerArrowManager>(root);
		// The name label over each player (NameLabelManager pools them from its prefab).
		root.GetComponentInChildren<NameLabelManager>(true)._PartsNameLabelPrefab =
			Prefab.Template("prefab/parts_name_label", () => Prefab.Make<parts_name_label>("lbl_txt")).GetComponent<parts_name_label>();
	}

	static GameObject PlayerSeedPrefab()
	{
		var go = new GameObject("PlayerSeed");
		var seed = go.AddComponent<PlayerSeed>();
		seed._PhotonView = go.AddComponent<PhotonView>();
		seed._NetworkCharacter = go.AddComponent<NetworkCharacter>();
		seed._shadow = Child(go, "shadow");
		seed._shadow.AddComponent<SpriteRenderer>();
		Prefab.Values(seed._NetworkCharacter);
		return go;
	}

	static GameObject PlayerPrefab()
	{
		var go = new GameObject("Player");
		go.AddComponent<Animation>();
		go.AddComponent<Shaker>();
		var player = go.AddComponent<PlayerCharacter>();

		// The state machine with its events (PlayerEvents, the BaseFsmEvents the character finds under its machine).
		var fsm = Child(go, "fsm");
		player._fsm = fsm.AddComponent<BehaviourMachine.StateMachine>();
		var events = fsm.AddComponent<PlayerEvents>();
		events.player = player;
		events._fsm = player._fsm;
		events._BattleChara = player;
		player._BaseFsmEvents = player._PlayerEvents = events;
		// The one state of the town and the map: the player moves as the virtual pad's pointer asks (the game's PlayerMoveAction).
		var move = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		move.stateName = "move";
		move.AddNode<BehaviourMachine.PlayerMoveAction>();
		player._ActionFactorSet = go.AddComponent<ActionFactorSet>();

		// The switchers of the weapon kind's states and of the skills.
		var switcher = Child(go, "StateSwitcher").AddComponent<PlayerStateSwitcher>();
		switcher._MainFsm = fsm.transform;
		switcher._PlayerEvents = events;
		player._DefaultStateSwitcher = player._StateSwitcher = switcher;
		var skills = Child(go, "SkillSwitcher").AddComponent<PlayerSkillSwitcher>();
		player._SkillSwitcher = events._skillSwitcher = skills;
		SkillSwitcherSet(skills, "_PlayerEvents", events);
		SkillSwitcherSet(skills, "_MainFsm", fsm.transform);
		Child(go, "skill_root").SetActive(false);

		// The shaker the skeleton is put under, the weapon and body hit groups, the link transforms, the hit boxes.
		player._shakerObj = Child(go, "shaker");
		player._MainWeaponGroup = Child(player._shakerObj, "weapon_main").AddComponent<PlayerWeaponGroup>();
		player._MainWeaponGroup._PlayerCharacter = player;
		player._MainBodyGroup = Child(player._shakerObj, "body").AddComponent<PlayerBodyGroup>();
		player._MainBodyGroup._Player = player;
		// The body the enemies' attacks hit by bounds (BattleCollManager).
		var bodyColl = Child(player._MainBodyGroup.gameObject, "body_coll").AddComponent<HitCollider>();
		bodyColl._V3Size = new Vector3(1f, 2f, 2f);
		player._MainBodyGroup._CollList.Add(bodyColl);
		player._LinkTransformSword = Child(go, "link_sword").AddComponent<LinkTransform>();
		player._LinkTransformLance = Child(go, "link_lance").AddComponent<LinkTransform>();
		PlayerBattleStates(player, move);
		player._WaveHitBox = Child(go, "wave_hitbox").AddComponent<HitBox>();
		player._WaiterHitBox = Child(go, "waiter_hitbox").AddComponent<HitBox>();
		// The grid of places around the player the enemies walk into (EnemyManager, ChaseAction).
		player._WaiterHitBox._Rect.width = 11f;
		player._WaiterHitBox.gameObject.AddComponent<BattleGridSystem>();
		// The skill switcher's own player (a private inspector reference).
		SkillSwitcherSet(skills, "_Player", player);
		foreach (var component in go.GetComponentsInChildren<MonoBehaviour>(true)) Prefab.Values(component);
		return go;
	}

	/// <summary>
	/// The battle's states of the player's machine, from the game's nodes: the battle's entry (TO_INTRUSION, sent by
	/// StartIntrusion) leads from the town's and the map's move to "idle", where the player moves and the attack
	/// button is checked (ButtonInputCheck sends TO_ATTACK); "attack" turns the weapon's hit (PlayerAtk in front of the
	/// player, hitting the enemies' bodies by bounds through BattleCollManager) on and goes back (TO_IDLE) once the
	/// button's window is over; a press within the window attacks again (a new hit) as it goes back. A tutorial battle
	/// enables "idle" by name (Command_SetPlayerState, which also looks up the state's child machine "Idle").
	/// </summary>
	static void PlayerBattleStates(PlayerCharacter player, BehaviourMachine.BehaviourTree move)
	{
		var fsm = move.gameObject;
		fsm.AddComponent<BehaviourMachine.Blackboard>();
		var hit = Child(player._MainWeaponGroup.gameObject, "atk");
		hit.SetActive(false);
		hit.transform.localPosition = new Vector3(1f, 0f, 0f);
		player._MainPlayerAtk = hit.AddComponent<PlayerAtk>();
		player._MainPlayerAtk._DeactivateOnStart = false;
		player._MainPlayerAtk._WeaponCollGroup = player._MainWeaponGroup;
		var bounds = hit.AddComponent<HitCollider>();
		bounds._V3Size = new Vector3(2f, 2f, 2f);
		bounds._AtkComp = player._MainPlayerAtk;
		player._MainWeaponGroup._CollList.Add(bounds);

		var idle = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		idle.stateName = "idle";
		Child(fsm, "Idle").AddComponent<BehaviourMachine.StateMachine>();
		idle.AddNode<BehaviourMachine.PlayerMoveAction>()._onSuccess = FsmEvent(FsmEventId.NONE);
		var sheathe = idle.AddNode<BehaviourMachine.SetActiveWithDelay>();
		sheathe.gameObject = hit;
		sheathe.waitTime = -1f;
		var press = idle.AddNode<BehaviourMachine.ButtonInputCheck>();
		press.btnType = ButtonType.mainAtk;
		press.onPressed = FsmEvent(FsmEventId.TO_ATTACK);
		press.onNotPressed = FsmEvent(FsmEventId.NONE);
		press.waitTime = float.MaxValue;

		var attack = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		attack.stateName = "attack";
		var off = attack.AddNode<BehaviourMachine.SetActiveWithDelay>();
		off.gameObject = hit;
		off.waitTime = -1f;
		var swing = attack.AddNode<BehaviourMachine.SetActiveWithDelay>();
		swing.gameObject = hit;
		swing.newValue = true;
		var window = attack.AddNode<BehaviourMachine.ButtonInputCheck>();
		window.btnType = ButtonType.mainAtk;
		window.onPressed = FsmEvent(FsmEventId.NONE);
		window.onNotPressed = FsmEvent(FsmEventId.TO_IDLE);
		window.waitTime = 0.35f;

		// The set skill: its button in "idle" (PlayerButtonEnter sends TO_SKILL and runs the skills' on_button check), the
		// "skill" state, and that state's child (PlayerEvents' state list "skill") the active skill's effect is put under,
		// whose SendEventToOther the skill switcher points at the effect. Shown in "skill" only, the child starts the effect
		// (TO_SKILL to its machine); the effect sends the player back to "idle".
		var skillChild = Child(fsm, "skill");
		skillChild.SetActive(false);
		var start = skillChild.AddComponent<BehaviourMachine.ActionState>().AddNode<BehaviourMachine.SendEventToOther>();
		start.other = new BehaviourMachine.ConcreteGameObjectVar();
		start.eventToSend = FsmEvent(FsmEventId.TO_SKILL);
		var skillButton = idle.AddNode<BehaviourMachine.PlayerButtonEnter>();
		skillButton._btnType = ButtonType.skill;
		skillButton.onSuccess = FsmEvent(FsmEventId.TO_SKILL);
		var hide = idle.AddNode<BehaviourMachine.SetActiveWithDelay>();
		hide.gameObject = skillChild;
		hide.waitTime = -1f;
		var skill = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		skill.stateName = "skill";
		var show = skill.AddNode<BehaviourMachine.SetActiveWithDelay>();
		show.gameObject = skillChild;
		show.newValue = true;
		show.waitTime = -1f;
		// The walks the battle makes (TO_WIN: the won battle's walk of BattleStage.PlayerMoveWin, the walks between waves and a
		// tutorial battle's dash, each back to "idle" by TO_IDLE): "win" makes its child machine the current one (the game's
		// SendMessage to PlayerEvents.SendChildStateToStay), whose state the walk's end sends FINISHED to. The current state
		// list starts as a saved prefab holds it (its name "", not null).
		var winChild = Child(fsm, "win");
		winChild.AddComponent<BehaviourMachine.StateMachine>();
		winChild.AddComponent<BehaviourMachine.ActionState>().stateName = "run";
		var win = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		win.stateName = "win";
		win.AddNode<BehaviourMachine.SendMessage>().methodName = new BehaviourMachine.ConcreteStringVar("SendChildStateToStay");
		player._PlayerEvents._currentStateList = new StateList { _stateName = "" };
		player._PlayerEvents._StateList = new System.Collections.Generic.List<StateList> { new StateList { _stateName = "skill", _tree = skill, _childObj = skillChild },
			new StateList { _stateName = "win", _tree = win, _childObj = winChild } };

		move.transitions = new[] { Transition(FsmEventId.TO_INTRUSION, idle) };
		idle.transitions = new[] { Transition(FsmEventId.TO_ATTACK, attack), Transition(FsmEventId.TO_SKILL, skill), Transition(FsmEventId.TO_WIN, win) };
		attack.transitions = new[] { Transition(FsmEventId.TO_IDLE, idle), Transition(FsmEventId.TO_WIN, win) };
		skill.transitions = new[] { Transition(FsmEventId.TO_IDLE, idle), Transition(FsmEventId.TO_WIN, win) };
		win.transitions = new[] { Transition(FsmEventId.TO_IDLE, idle) };
	}

	/// <summary>
	/// The battle's parts of the set skill (called where BattleScene builds its BattleInput): the skill button's element
	/// variants hold their pressed state while a finger is on them (BattleInput.OnSkillButton, which takes a press only
	/// with the skill's gauge charged), and SkillEffectUI, which pops the skill's name up as it starts.
	/// </summary>
	internal static void BattleSkillParts(GameObject ui, BattleInput input)
	{
		foreach (var button in input._skillElementSw.GetComponentsInChildren<UIButton>(true))
		{
			var trigger = button.gameObject.AddComponent<UIEventTrigger>();
			trigger.onPress.Add(new EventDelegate(() => input.OnSkillButton(true)));
			trigger.onRelease.Add(new EventDelegate(() => input.OnSkillButton(false)));
		}
		var popups = Child(ui, "SkillEffectUI");
		popups.SetActive(false);
		var effects = popups.AddComponent<SkillEffectUI>();
		effects.setActiveSkillName = Prefab.Template("prefab/SkillEffectUI/setActiveSkillName", () => Prefab.Make<SetActiveSkillName>());
		effects.setPassiveSkillName = Prefab.Template("prefab/SkillEffectUI/setPassiveSkillName", () => Prefab.Make<SetPassiveSkillLabel>());
		popups.SetActive(true);
	}

	static void SkillSwitcherSet(PlayerSkillSwitcher skills, string field, object value) =>
		typeof(PlayerSkillSwitcher).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(skills, value);

	/// <summary>
	/// An active skill's effect: the skill (BaseSkillFx, initialised by the skill switcher from m_skill) with its action
	/// factor, and its machine of the game's nodes: "Stay" until the player's skill state sends TO_SKILL, then "run":
	/// SkillStart at once, SkillEnd and TO_IDLE to the player's machine (the skill's SendEventToOther, pointed there by
	/// the skill) after a second; TO_STAY (the skill's cancel) back to "Stay". What the skill does is the skill's code.
	/// </summary>
	static GameObject SkillPrefab<T>(string name) where T : BaseSkillFx
	{
		var go = new GameObject(name);
		var fsm = go.AddComponent<BehaviourMachine.StateMachine>();
		var stay = go.AddComponent<BehaviourMachine.ActionState>();
		stay.stateName = "Stay";
		var run = go.AddComponent<BehaviourMachine.ActionState>();
		run.stateName = "run";
		SkillMessage(run, 0f, "SkillStart");
		SkillMessage(run, 1f, "SkillEnd");
		var back = run.AddNode<BehaviourMachine.SendEventToOther>(SkillWait(run, 1f));
		back.other = new BehaviourMachine.ConcreteGameObjectVar();
		back.eventToSend = FsmEvent(FsmEventId.TO_IDLE);
		stay.transitions = new[] { Transition(FsmEventId.TO_SKILL, run) };
		run.transitions = new[] { Transition(FsmEventId.TO_STAY, stay) };
		var fx = go.AddComponent<T>();
		Prefab.Values(fx);
		fx._Fsm = fsm;
		fx._ActionFactor = ActionFactor.defaultValue;
		return go;
	}

	static BehaviourMachine.OnceWaitTime SkillWait(BehaviourMachine.InternalActionState state, float seconds)
	{
		var wait = state.AddNode<BehaviourMachine.OnceWaitTime>();
		wait.waitTime = new BehaviourMachine.ConcreteFloatVar(seconds);
		return wait;
	}

	static void SkillMessage(BehaviourMachine.InternalActionState state, float seconds, string method) =>
		state.AddNode<BehaviourMachine.SendMessage>(SkillWait(state, seconds)).methodName = new BehaviourMachine.ConcreteStringVar(method);

	static BehaviourMachine.FsmEvent FsmEvent(FsmEventId id) => BehaviourMachine.GlobalBlackboard.Instance.GetFsmEvent((int)id);

	static BehaviourMachine.StateTransition Transition(FsmEventId id, BehaviourMachine.InternalStateBehaviour to) =>
		new BehaviourMachine.StateTransition { eventID = (int)id, destination = to };

	/// <summary>A skeleton: the Spine components the player reads, its bone positions, the atlas changer and the fades.</summary>
	static GameObject SkeletonPrefab(string name)
	{
		var go = new GameObject(name);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<SkeletonAnimation>();
		go.AddComponent<PlayerSkeletonAtlasChanger>();
		go.AddComponent<SlotColorController>();
		go.AddComponent<AttachToTriangle>();
		go.AddComponent<CoinSuction>();
		var bones = go.AddComponent<BonePositionInfo>();
		bones.r_hand_elbow = Child(go, "r_hand_elbow").transform;
		bones.r_hand_tip = Child(go, "r_hand_tip").transform;
		bones.r_weapon = Child(go, "r_weapon").transform;
		bones.r_weapon_top = Child(go, "r_weapon_top").transform;
		bones.l_hand_elbow = Child(go, "l_hand_elbow").transform;
		bones.l_hand_tip = Child(go, "l_hand_tip").transform;
		foreach (var component in go.GetComponents<MonoBehaviour>()) Prefab.Values(component);
		return go;
	}
}
