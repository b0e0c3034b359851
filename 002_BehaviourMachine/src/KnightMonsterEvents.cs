/*
 * Event hooks whose overrides only call the base; OnCounterDisable does nothing.
 */
using UnityEngine;
using BehaviourMachine;

public class KnightMonsterEvents : MonsterEvents {
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public void OnCounterDisable() {
	}

}
