/*
 * Animation event hooks whose lifecycle overrides only defer to the base class and whose Atk1Hit
 * event does nothing.
 */
using UnityEngine;
using BehaviourMachine;

public class JellyfishEvents : BaseFsmEvents {
	public EnemyAtk _atkhit_playercheck;

	public PlayerCharacter HitPlayer;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	//	アニメーションイベント 攻撃ヒット判定
	public void Atk1Hit() {
	}
}
