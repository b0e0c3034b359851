/*
 * Monster hooks that raise an HP rage flag once health falls below a share of its maximum. A hit
 * triggers a counter event unless the monster is already countering or in a rage state. The hooks
 * also vary how many rage attacks run before branching, and slide the monster toward its target
 * for a set time. Update drives both the rage check and the slide.
 */
using UnityEngine;

public class TogemaruEvents : MonsterEvents 
{
	public bool HPRage;
	public bool _counter;

	public float MAX_HP;
    public float rageRate = 0.2f;

	private Shaker _shaker;
	private int _HpRageCount;
	private int _HpRageMaxCount;

	public float _GuardMul = 10f;
	//タイムで比較するのも面倒くさそうだったのでこっち
	private bool _IsMoveAfter;
	public float _MoveAfterTime;
	private float _MoveAfterTimer;
	private Vector3 _DiffVec = Vector3.zero;

	protected override void OnEnable()
	{
		base.OnEnable();
		this.MAX_HP = this._EnemyCharacter.HpMax;
		HPRage = false;
		_counter = false;
		if(_shaker == null)
		{
			_shaker = _EnemyCharacter.GetComponent<Shaker>();
		}
	}
	protected override void OnDisable()
	{
		base.OnDisable();
		HPRage = false;
		_counter = false;
	}
	protected override void Update()
	{
		base.Update();
		// Example: HpMax 1000 and rageRate 0.2 set HPRage once Hp drops below 200. It stays set
		// until OnEnable or OnDisable clears it.
		if (this.MAX_HP * this.rageRate > this._EnemyCharacter.Hp)
		{
			this.HPRage = true;
		}

		if(!_IsMoveAfter)
		{
			return;
		}
		_MoveAfterTimer += Time.deltaTime;
		_EnemyCharacter.transform.position += _DiffVec * _EnemyCharacter._walkSpeed * Time.deltaTime;
		// When the slide time passes, the timer resets and the current state sends a fixed event.
		if(_MoveAfterTimer > _MoveAfterTime)
		{
			_IsMoveAfter = false;
			_MoveAfterTimer = 0;

			this._fsm.enabledState.SendEventMasterOnly(-489674914);
		}
	}

	public override void OnHitReceived()
	{
		if(!_counter && (!_EnemyCharacter._isDead))
		{
			if(!this._fsm.enabledState.stateName.ToUpper().Contains("HP_RAGE"))
			{
				//カウンター状態ならよしとする・・・いや、カウンターはとびかかれないと意味がない・・・ガードで耐えたほうがよっぽど重要だな・・・
				this.CounterStart();
				this._fsm.SendEventMasterOnly(-334498039);
				return;
			}
		}
		//ダメージ時のみチェック
		this._EnemyCharacter._counterFlag = false;
	}
	
	public void CounterReset()
	{
		this._counter = false;
		this._EnemyCharacter._counterFlag = false;
	}
	public void CounterStart()
	{
		this._counter = true;
	}
	public void Atk1Start()
	{
	}
	public void Atk1End()
	{
		this.CounterReset();
	}

	public void AtkHpRageEnable()
	{
		if(_HpRageCount >= _HpRageMaxCount)
		{
			// A new cycle picks 1 to 3 rage attacks, since the int Range excludes 4;
			// AtkHpRageCheck branches once the count reaches that number.
			_HpRageMaxCount = UnityEngine.Random.Range(1,4);
			_HpRageCount = 0;
		}
		_HpRageCount++;
	}
	public void AtkHpRageCheck()
	{
		if(_HpRageCount >= _HpRageMaxCount)
		{
			this._fsm.enabledState.SendEventMasterOnly(-497158117);
		}
		else
		{
			this._fsm.enabledState.SendEventMasterOnly(-438573369);
		}
	}
	public void MoveAfter()
	{
		if(this._EnemyCharacter._target == null)
		{
			_EnemyCharacter.SelectTarget();
		}
		Vector3 thisPos = this._EnemyCharacter.transform.position;
		Vector3 targetPos = _EnemyCharacter._target.transform.position;
		_DiffVec = targetPos - thisPos;
		// Z is overwritten with the Y difference before normalizing, so the Y and Z components are
		// equal.
		_DiffVec.z = _DiffVec.y;
		_DiffVec.Normalize();
		_IsMoveAfter = true;
	}
}
