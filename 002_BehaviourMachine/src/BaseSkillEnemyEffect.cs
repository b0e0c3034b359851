/*
 * Base class for an enemy skill's effect. The constructor takes the effect data from the skill's
 * data and the acting enemy from the skill's manager. Invoke first shows the battle message and
 * switches on the skill's invocation effect through DispSkillTelop, then calls Apply. Subclasses
 * override Apply, and can also override DispSkillTelop. The flags record whether the effect is
 * enabled and whether it has applied since the last Reset, and a float accumulates time since it
 * applied.
 */
using UnityEngine;
using BehaviourMachine;


public abstract class BaseSkillEnemyEffect 
{
	protected EnemySkill _skill;
	protected MSkillEnemyEffect _data;

	protected EnemyCharacter _enemy;

	private bool isEnabled;
	private bool isAlreadyApplied;
	
	private bool isOnce;

	private float applyingSpecifiedTime;
	private float appliedSpendTime;

	public BaseSkillEnemyEffect( EnemySkill skill )
	{
		this._skill = skill;
		this._data = this._skill._Data.GetSkillEffect();
		
		this._enemy = skill._Manager._parent;
		
		isAlreadyApplied = false;
		
		appliedSpendTime = 0f;

		isEnabled = true;
		
		isOnce = false;
		
		applyingSpecifiedTime = 0f;
	}
	
	public bool IsEnabled {
		get {
			return this.isEnabled;
		}
	
		set {
			this.isEnabled = value;
		}
	}	

	public bool IsAlreadyApplied
	{
		get
		{
			return this.isAlreadyApplied;
		}
	}
	
	/// <summary>
	/// True only while the effect is enabled and Apply has run since the last Reset.
	/// </summary>
	public bool IsApplying
	{
		get
		{
			return this.isEnabled && this.isAlreadyApplied;
		}
	}
	
	public bool IsOnce
	{
		get
		{
			return this.isOnce;
		}
	}
	
	public float ApplyingSpecifiedTime
	{
		get
		{
			return this.appliedSpendTime;
		}
	}
	
	protected virtual void DispSkillTelop()
	{
		string enemyName = _enemy._mQuestMapBattleWaveEnemy.name;
		string skillName = _skill._Data.about;

		// The message reads as the enemy's name, a colon, then the skill's about text.
		SingletonMonoBehaviour<StageEffectController>.instance.PlayEffectBattleMessage("BattleMessage", enemyName + " : " + skillName);
		
		_skill.activateInvocationFx();
	}
	
	/// <summary>
	/// The message and effect come before Apply, so they show up before the effect lands.
	/// </summary>
	public void Invoke()
	{
		DispSkillTelop();
		Apply();
	}
	
	public virtual void Apply()
	{
		switch(_data.GetSkillType())
		{
			case MSkillEnemyEffect.SkillEffectType.HpRecovery:
				HpRecovery();
				break;

			case MSkillEnemyEffect.SkillEffectType.StatusFluct:
				this.BattleParamFluct();
				break;
		}
		// This is set even when the type matches neither case.
		this.isAlreadyApplied = true;
	}
	
	/// <summary>
	/// The caller supplies each frame's delta. The running total comes back and stays until Reset.
	/// </summary>
	public float UpdateAppliedSpendTime(float spend_time)
	{
		this.appliedSpendTime += spend_time;
		
		return this.appliedSpendTime;
	}
	
	public void Reset()
	{
		this.appliedSpendTime = 0f;
		this.isAlreadyApplied = false;
	}
	
	/// <summary>
	/// isOnce starts false. While it is false, ending clears the applied state so the effect can
	/// apply again.
	/// </summary>
	public void EndApply()
	{
		if(!isOnce)
		{
			Reset();
		}
	}
	
	//自身のHPの回復
	public void HpRecovery()
	{
		if(!_enemy._isDead)
		{
			DispSkillTelop();
			_enemy.HpRecovery( 0f , 0 );
		}
	}
	
	//FSM用メッセージ追加
	public FsmEventId SendFsmEvent(string fsmEventIdStr)
	{
		// NONE comes back when there is no global blackboard or no event name matches. The loop
		// does not break, so if names repeat the last match wins.
		FsmEventId evid = FsmEventId.NONE;
		
		if( BehaviourMachine.GlobalBlackboard.Instance != null )
		{
			BehaviourMachine.FsmEvent[] evs = BehaviourMachine.GlobalBlackboard.Instance.fsmEvents;
			for( int i = 0 ; i < evs.Length ; i++ )
			{
				if(evs[i].name == fsmEventIdStr)
				{
					evid = (FsmEventId)(evs[i].id);
				}
			}
		}
		
		return evid;
	}

	//攻撃力･防御力などの変更
	public void BattleParamFluct()
	{
		string valueType = _data.GetApplyValueType();
		switch(valueType)
		{
			case "Percent":
				break;
			case "Direct":
				break;
		}
	}
}
