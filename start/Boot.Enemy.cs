// The host's part for the battle's enemies: the prefabs PhotonManager.LoadPrefab loads for the stage data's enemies.
using UnityEngine;

public static partial class Boot
{
	/// <summary>
	/// An enemy (tagged "Enemy", as the autoplay bot finds its targets): EnemyCharacter with its state machine and
	/// MonsterEvents, the weapon and main body groups, the hit boxes, the networked view, the shaker and the summons record
	/// (its skill manager the game adds for a wave enemy with a skill).
	/// </summary>
	static GameObject EnemyPrefab(string name)
	{
		var go = new GameObject(name) { tag = "Enemy" };
		go.SetActive(false);
		go.AddComponent<PhotonView>();
		var network = go.AddComponent<NetworkCharacter>();
		Prefab.Values(network);
		go.AddComponent<ActionFactorSet>();
		var enemy = go.AddComponent<EnemyCharacter>();
		enemy.networkCharacter = network;
		enemy.photonView = go.GetComponent<PhotonView>();
		enemy.summons = new Summons();
		var fsm = Child(go, "fsm");
		enemy._fsm = fsm.AddComponent<BehaviourMachine.StateMachine>();
		var events = fsm.AddComponent<MonsterEvents>();
		enemy._BaseFsmEvents = enemy._MonsterEvents = events;
		enemy._shaker = Child(go, "shaker").AddComponent<Shaker>();
		enemy._MainWeaponGroup = Child(enemy._shaker.gameObject, "weapon").AddComponent<EnemyWeaponGroup>();
		enemy._MainWeaponGroup._EnemyCharacter = enemy;
		// The attack's hit (EnemyAtk, on while the attack state has it on), hitting the players' bodies by bounds through
		// BattleCollManager; MonsterEvents turns it off with its other attack calls.
		var atk = Child(enemy._MainWeaponGroup.gameObject, "atk");
		atk.SetActive(false);
		// In front of the enemy (the weapon turns with the enemy's facing).
		atk.transform.localPosition = new Vector3(1f, 0f, 0f);
		var hit = atk.AddComponent<EnemyAtk>();
		hit._WeaponCollGroup = enemy._MainWeaponGroup;
		hit._EnemyCharacter = enemy;
		hit._fsm = enemy._fsm;
		var reach = atk.AddComponent<HitCollider>();
		reach._V3Size = new Vector3(3f, 2f, 2f);
		reach._AtkComp = hit;
		enemy._MainWeaponGroup._CollList.Add(reach);
		events._attackCalls = new[] { hit };
		enemy._MainBodyGroup = Child(enemy._shaker.gameObject, "body").AddComponent<EnemyBodyGroup>();
		enemy._MainBodyGroup._Enemy = enemy;
		enemy._MainBodyGroup._isMainBody = true;
		var body = Child(enemy._MainBodyGroup.gameObject, "body_coll").AddComponent<HitCollider>();
		body._V3Size = new Vector3(1.5f, 2f, 2f);
		enemy._MainBodyGroup._CollList.Add(body);
		// The skeleton (art blank) the character plays its animations on.
		var skeleton = Child(enemy._shaker.gameObject, "skeleton");
		skeleton.AddComponent<MeshRenderer>();
		enemy.skeletonAnimation = skeleton.AddComponent<SkeletonAnimation>();
		// The HP bar over the enemy.
		Child(Child(skeleton, "hp_bar"), "inner_bar").AddComponent<SpriteRenderer>();
		// The area the attack starts from (attack 1; in front of the enemy, which faces left as it comes out), and the area
		// in which a player ends the stage's first wait.
		enemy._hitBoxes = new[] { Child(Child(go, "hitboxes"), "hitbox").AddComponent<HitBox>() };
		enemy._hitBoxes[0]._AttackNum = 1;
		enemy._hitBoxes[0]._Rect = new Rect(-1f, 0f, 3f, 1.5f);
		var sight = Child(go, "wait_hitbox").AddComponent<HitBox>();
		sight._Rect = new Rect(0f, 0f, 12f, 8f);
		EnemyStates(fsm, enemy._hitBoxes[0], sight, atk);
		foreach (var component in go.GetComponentsInChildren<MonoBehaviour>(true)) Prefab.Values(component);
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// The enemy's states from the game's nodes. "Idle" (the name an enemy skill waits for): the hit off; WaitCheck ends
	/// the stage's first wait once a player is in sight; MonsterAI decides, as the master (it waits while the enemy is no
	/// attacker of EnemyManager's or the stage waits, and stays idle while its attack waits): a target in the attack's area
	/// → TO_ATTACK1 (its hit selector), else TO_WALK. "walk": ChaseAction walks to the target, on the side the enemy faces
	/// from, until it stands in the area (TO_IDLE). "attack1": the hit on after its wind-up, EnemyAtkEnd starts the
	/// attack's wait (and may give up the attacker's place), back to idle after a while (RandomTime, TO_IDLE). Blown by a
	/// hit (TO_DMG_BLOWN, sent by ToDmgBlown, also on the killing hit) any of them goes to "DmgBlown", where DmgBlownCheck
	/// tells a dead enemy (to "Die") from a living one (back to "Idle"); "Die" hands the enemy to its MonsterEvents once
	/// (OnDieEnable: the vanish, then EnemyManager.Death).
	/// </summary>
	static void EnemyStates(GameObject fsm, HitBox area, HitBox sight, GameObject atk)
	{
		var idle = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		idle.stateName = "Idle";
		var sheathe = idle.AddNode<BehaviourMachine.SetActiveWithDelay>();
		sheathe.gameObject = atk;
		sheathe.waitTime = -1f;
		var wait = idle.AddNode<BehaviourMachine.WaitCheck>();
		wait._hitBox = sight;
		wait.onFinish = FsmEvent(FsmEventId.NONE);
		var ai = idle.AddNode<BehaviourMachine.MonsterAI>();
		ai._HitBoxes = new[] { area };
		ai._hitSelector = fsm.AddComponent<EventRandomSelect>();
		ai._hitSelector._EventAtkList.Add(new EventRatio { _FsmEventId = FsmEventId.TO_ATTACK1, _Ratio = 100 });
		ai._nonHitSelector = fsm.AddComponent<EventRandomSelect>();
		ai._nonHitSelector._EventOtherList.Add(new EventRatio { _FsmEventId = FsmEventId.TO_WALK, _Ratio = 100 });

		var walk = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		walk.stateName = "walk";
		walk.AddNode<BehaviourMachine.ChaseAction>().success = FsmEvent(FsmEventId.TO_IDLE);

		var attack = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		attack.stateName = "attack1";
		var swing = attack.AddNode<BehaviourMachine.SetActiveWithDelay>();
		swing.gameObject = atk;
		swing.newValue = true;
		swing.waitTime = 0.4f;
		attack.AddNode<BehaviourMachine.EnemyAtkEnd>();
		var end = attack.AddNode<BehaviourMachine.RandomTime>();
		end._success = FsmEvent(FsmEventId.TO_IDLE);
		end._timeMin = 0.8f;
		end._timeMax = 1.2f;

		var blown = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		blown.stateName = "DmgBlown";
		var check = blown.AddNode<BehaviourMachine.DmgBlownCheck>();
		var die = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		die.stateName = "Die";
		var once = die.AddNode<BehaviourMachine.OnceWaitTime>();
		once.waitTime = 0f;
		die.AddNode<BehaviourMachine.SendMessage>(once).methodName = new BehaviourMachine.ConcreteStringVar("OnDieEnable");
		idle.transitions = new[] { Transition(FsmEventId.TO_WALK, walk), Transition(FsmEventId.TO_ATTACK1, attack),
			Transition(FsmEventId.TO_DMG_BLOWN, blown), Transition(FsmEventId.TO_DIE, die) };
		walk.transitions = new[] { Transition(FsmEventId.TO_IDLE, idle), Transition(FsmEventId.TO_DMG_BLOWN, blown), Transition(FsmEventId.TO_DIE, die) };
		attack.transitions = new[] { Transition(FsmEventId.TO_IDLE, idle), Transition(FsmEventId.TO_DMG_BLOWN, blown), Transition(FsmEventId.TO_DIE, die) };
		blown.transitions = new[] { new BehaviourMachine.StateTransition { eventID = check._ToDmgBlown.id, destination = die },
			new BehaviourMachine.StateTransition { eventID = check._ToNotDmgBlown.id, destination = idle } };
	}
}
