/*
 * Wizard monster hooks that act on the current state name when an attack window opens: Atk1_1
 * turns on attack1's hit, and Atk2_2 moves the monster onto its target's position.
 */
using UnityEngine;

public class WizardMonsterEvents : MonsterEvents {
	public HitComponent attack1;

	protected override void Awake () {
        base.Awake();

	}
	
    protected override void OnEnable() {
        base.OnEnable();
    }

    public override void OnAtkEnable()
    {
        base.OnAtkEnable();
        switch (_fsm.enabledState.stateName)
        {
            case "Atk1_1":
                attack1.HitActivate();
                break;
            case "Atk1_4":
                break;
			case "Atk2_2":
                this._EnemyCharacter.transform.position = this._EnemyCharacter._target.transform.position;
                break;
        }
    }
    public override void OnAtkDisable()
    {
        base.OnAtkDisable();
    }
}
