// The host's part for the battle's enemies: the prefabs PhotonManager.LoadPrefab loads for the stage data's enemies.
using UnityEngine;

public static partial class Boot
{
	/// <summary>
	/// An enemy: EnemyCharacter with its state machine and MonsterEvents, the weapon and main body groups, the hit boxes,
	/// the networked view, the shaker and the summons record.
	/// </summary>
	static GameObject EnemyPrefab(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<PhotonView>();
		var network = go.AddComponent<NetworkCharacter>();
		Prefab.Values(network);
		var enemy = go.AddComponent<EnemyCharacter>();
		enemy.networkCharacter = network;
		enemy.photonView = go.GetComponent<PhotonView>();
		enemy.summons = new Summons();
		enemy._SkillManager = go.AddComponent<EnemySkillManager>();
		var fsm = Child(go, "fsm");
		enemy._fsm = fsm.AddComponent<BehaviourMachine.StateMachine>();
		var events = fsm.AddComponent<MonsterEvents>();
		enemy._BaseFsmEvents = enemy._MonsterEvents = events;
		EnemyStates(fsm);
		enemy._shaker = Child(go, "shaker").AddComponent<Shaker>();
		enemy._MainWeaponGroup = Child(enemy._shaker.gameObject, "weapon").AddComponent<EnemyWeaponGroup>();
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
		enemy._hitBoxes = new[] { Child(Child(go, "hitboxes"), "hitbox").AddComponent<HitBox>() };
		foreach (var component in go.GetComponentsInChildren<MonoBehaviour>(true)) Prefab.Values(component);
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// The enemy's states from the game's nodes, as far as its death: waiting ("idle") until blown by a hit (TO_DMG_BLOWN,
	/// sent by ToDmgBlown, also on the killing hit); "DmgBlown", where DmgBlownCheck tells a dead enemy (to "Die") from a
	/// living one (back to "idle"); "Die", which hands the enemy to its MonsterEvents once (OnDieEnable: the vanish, then
	/// EnemyManager.Death).
	/// </summary>
	static void EnemyStates(GameObject fsm)
	{
		var idle = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		idle.stateName = "idle";
		var blown = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		blown.stateName = "DmgBlown";
		var check = blown.AddNode<BehaviourMachine.DmgBlownCheck>();
		var die = fsm.AddComponent<BehaviourMachine.BehaviourTree>();
		die.stateName = "Die";
		var once = die.AddNode<BehaviourMachine.OnceWaitTime>();
		once.waitTime = 0f;
		die.AddNode<BehaviourMachine.SendMessage>(once).methodName = new BehaviourMachine.ConcreteStringVar("OnDieEnable");
		idle.transitions = new[] { Transition(FsmEventId.TO_DMG_BLOWN, blown), Transition(FsmEventId.TO_DIE, die) };
		blown.transitions = new[] { new BehaviourMachine.StateTransition { eventID = check._ToDmgBlown.id, destination = die },
			new BehaviourMachine.StateTransition { eventID = check._ToNotDmgBlown.id, destination = idle } };
	}
}
