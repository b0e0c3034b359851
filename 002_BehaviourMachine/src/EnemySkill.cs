/*
 * Wraps one enemy skill row. Each frame, on the master client, CheckAndRun waits for the
 * conditions to hold and the interval to run out, then rolls against the rate. If the enemy is in
 * its Idle state, the skill fires at once. Otherwise it is held as elected until Idle. Firing runs
 * the effect, resets the interval and conditions, and sends skillId to the other clients by RPC.
 */
using UnityEngine;

public class EnemySkill {
	public EnemySkillManager _Manager;
	public MSkillEnemy _Data;
	
	public BaseSkillEnemyEffect _Effect;
	public SkillEnemyConditionManager _Condition;

	public PhotonView photonView;
	public string skillId;

	protected int _SkillRunRate;	
	protected float _SkillRunInterval;
	
	protected bool isElectedSkill;

	/// <summary>
	/// Throws if the manager or data is null. Init runs inside the constructor.
	/// </summary>
	public EnemySkill( EnemySkillManager manager, MSkillEnemy data )
	{
		this._Manager = manager;
		if(this._Manager == null)
		{
			throw new UnityException("no skill manager");
		}
		
		this._Data = data;
		if(this._Data == null)
		{
			throw new UnityException("no skill data");
		}
		
		Init();
	}
	
	public virtual void Init()
	{
		isElectedSkill = false;
		ResetInterval();
		// For example, id 12 and no 3 give "12_3". This is the key sent by RPC and looked up by
		// GetSkillByIdNo.
		skillId = _Data.id.ToString() + "_" + _Data.no.ToString();
		_SkillRunRate = _Data.rate;
		
		this._Effect = MakeSkillEnemyEffect();
		if(this._Effect == null)
		{
			throw new UnityException("no skill effect");
		}
		
		this._Condition = new SkillEnemyConditionManager(this);
		if(this._Condition == null)
		{
			throw new UnityException("no skill condition manager");
		}
	}

	public void activateInvocationFx()
	{
		if(_Manager.skillRunFx == null)
		{
			throw new UnityException("Enemy Skill Run Fx not found");
		}
		
		_Manager.skillRunFx.SetActive(true);
	}

	private BaseSkillEnemyEffect MakeSkillEnemyEffect()
	{
		switch((SkillEnemyEffectType)_Data.GetSkillEffect().effect_type_id)
		{
		case SkillEnemyEffectType.HpRecover:
			return new HpRecoverySkillEnemyEffect(this);
			
		case SkillEnemyEffectType.FsmEvent:
			return new FsmEventSkillEnemyEffect(this);
		
		default:
			throw new UnityException("unkown SkillEnemyEffectType : _Data.effect_id : "+_Data.effect_id);				
		}	
	}
	
	public void CheckAndRun()
	{
		// An elected skill fires on the first Idle frame. This check comes before the
		// master-client test.
		if(isElectedSkill)
		{
			if(IsStateIdle())
			{
				CallOnEnemySkillApply();
			}
			return;
		}

		if(!PhotonNetwork.isMasterClient)
		{
			return;
		}

		if(!_Condition.Satisfied())
		{
			return;
		}
		
		this._SkillRunInterval -= Time.deltaTime;
		if (_SkillRunInterval > 0f)
		{
			return;
		}

		// Range(0,100) gives 0 to 99. With rate 30, the values 0 to 30 pass, which is a 31%
		// chance.
		if(UnityEngine.Random.Range(0,100) > this._SkillRunRate)
		{
			return;
		}
		
		ResetInterval();
		
		if (IsStateIdle())
		{
			CallOnEnemySkillApply();
		}
		else
		{
			isElectedSkill = true;
		}
	}

	private bool IsStateIdle()
	{
		return this._Manager._parent.CurrentStateName() == "Idle";
	}

	private void ResetInterval()
	{
		// interval is in hundredths of a second. For example, 250 gives 2.5 seconds, counted down
		// by Time.deltaTime.
		this._SkillRunInterval = _Data.interval / 100f;
	}

	public void CallOnEnemySkillApply()
	{
		isElectedSkill = false;
		ResetInterval();
		OnEnemySkillApply();
		// Other clients receive the skillId string and not the effect result.
		if(!PhotonNetwork.offlineMode)
		{
			_Manager._parent.photonView.RPC("OnEnemySkillApplySync", PhotonTargets.Others, skillId);
		}
	}
	
	public void OnEnemySkillApply()
	{
		_Effect.Invoke();
		ResetInterval();
		_Condition.SkillConditionReset();
	}
}
