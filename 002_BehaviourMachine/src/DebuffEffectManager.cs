/*
 * A timed debuff placed as a child of a BattleCharacter. Start subtracts the given percentages of
 * the parent's hp, def and atk. Once _effectTime seconds have passed, Update adds the same amounts
 * back, clears the character's _debuff flag and destroys this object.
 */
using UnityEngine;

public class DebuffEffectManager : MonoBehaviour {
    [HideInInspector]
    public float _effectTime;
    [HideInInspector]
    public int _downHpPercent;
    [HideInInspector]
    public int _downSpeedPercent;
    [HideInInspector]
    public int _downAttackPercent;
    [HideInInspector]
    public int _downDefencePercent;
    [HideInInspector]
    public int _jumpLimitTime;

    private float _time;
    private BattleParam _battleparam;
    private BattleCharacter _character;

    private float _downHp;          //% * hp
    private float _downDefence;     //% * def
    private float _downAttack;      //% * atk
    private float _downWalk;        //% * walkSpeed
    private float _downRun;         //% * runspeed
	// Use this for initialization
	void Start () {
        _character = transform.parent.gameObject.GetComponent<BattleCharacter>();
        _battleparam = _character._BattleParam;
        if (_battleparam != null)
        {
            // Example: hp 200 with _downHpPercent 25 gives 200 * 25 / 100f = 50, so hp drops to
            // 150. The amount is kept so that exactly 50 is restored later.
            _downHp = _battleparam.hp * _downHpPercent / 100f;
            _downDefence = _battleparam.def * _downDefencePercent / 100f;
            _downAttack = _battleparam.atk * _downAttackPercent / 100f;

            _battleparam.hp -= _downHp;
            _battleparam.def -= _downDefence;
            _battleparam.atk -= _downAttack;        
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (_jumpLimitTime != 0)
        {

        }

        // The check runs before deltaTime is added, so removal happens on the first frame after
        // the elapsed time exceeds _effectTime.
        if (_time > _effectTime)
        {
            ReturnParam();
            Destroy(gameObject);
        }

        _time += Time.deltaTime;
	}

    private void ReturnParam()
    {
        _battleparam.hp += _downHp;
        _battleparam.def += _downDefence;
        _battleparam.atk += _downAttack;
        _character._debuff = false;
    }
}
