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
		Child(go, "skill_root").SetActive(false);

		// The shaker the skeleton is put under, the weapon and body hit groups, the link transforms, the hit boxes.
		player._shakerObj = Child(go, "shaker");
		player._MainWeaponGroup = Child(player._shakerObj, "weapon_main").AddComponent<PlayerWeaponGroup>();
		player._MainWeaponGroup._PlayerCharacter = player;
		player._MainBodyGroup = Child(player._shakerObj, "body").AddComponent<PlayerBodyGroup>();
		player._MainBodyGroup._Player = player;
		player._LinkTransformSword = Child(go, "link_sword").AddComponent<LinkTransform>();
		player._LinkTransformLance = Child(go, "link_lance").AddComponent<LinkTransform>();
		PlayerBattleStates(player, move);
		player._WaveHitBox = Child(go, "wave_hitbox").AddComponent<HitBox>();
		player._WaiterHitBox = Child(go, "waiter_hitbox").AddComponent<HitBox>();
		// The skill switcher's own player (a private inspector reference).
		typeof(PlayerSkillSwitcher).GetField("_Player", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(skills, player);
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

		move.transitions = new[] { Transition(FsmEventId.TO_INTRUSION, idle) };
		idle.transitions = new[] { Transition(FsmEventId.TO_ATTACK, attack) };
		attack.transitions = new[] { Transition(FsmEventId.TO_IDLE, idle) };
	}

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
