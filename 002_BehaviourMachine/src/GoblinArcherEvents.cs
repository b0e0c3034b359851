/*
 * Animation event hooks for an archer monster: when the attack window opens while the machine is
 * in state Atk1_1, the attack1 hit component is activated.
 */
using UnityEngine;
using BehaviourMachine;

public class GoblinArcherEvents : MonsterEvents {


    //攻撃アニメの判定を保持
    [SerializeField]
	public HitComponent attack1;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	//攻撃判定　ON
	public override void OnAtkEnable()
	{
		base.OnAtkEnable();

		switch(_fsm.enabledState.stateName) {
		case "Atk1_1":
			attack1.HitActivate();
			break;
		}
	}

	public override void OnAtkDisable ()
	{
		base.OnAtkDisable();

	}
}
