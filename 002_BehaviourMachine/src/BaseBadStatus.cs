/*
 * Base class for pooled effect objects, each of which applies one bad status to a battle
 * character. The static factory looks up the status data by id and skips dead characters. An
 * incoming status replaces an existing one of the same type when its id is equal or higher. The
 * factory takes an effect object from the pool named after the type and calls the virtual Init,
 * which subclasses extend with their own coroutines. Init starts a per-frame countdown, and
 * DespawnFx returns the object to the pool and stops it.
 */
using UnityEngine;
using System;
using UniRx;

public abstract class BaseBadStatus : LordaVik
{
	public MAbnomal badStatusData;
	public BadStatusType badStatusType;
	
	protected BattleCharacter _battleChara = null;
	[SerializeField]
	protected float _remainingTime;
	protected string _fxName;

	/// <summary>
	/// Holds the per-frame subscription that lowers _remainingTime, and it is null when no
	/// countdown is running.
	/// </summary>
	private IDisposable _timer;
	
	#region mono
	
	protected virtual void Awake()
	{

	}
	
	protected virtual void Start()
	{

	}
	
	protected virtual void OnEnable()
	{

	}
	
	#endregion

	#region base
	
	protected virtual void Init(BattleCharacter battleChara, MAbnomal badStatusData, float timeOffset)
	{
		_battleChara = battleChara;
		this.badStatusData = badStatusData;
		this.badStatusType = (BadStatusType)badStatusData.type;
		_fxName = GetPrefFxName(badStatusType);
		// For example, effect_time 5 with an offset of 1.5 gives 6.5 seconds.
		_remainingTime = badStatusData.effect_time + timeOffset;

		// A reused pooled object whose countdown is still running keeps that subscription and only
		// receives the new time. AddTo ends the subscription if the game object is destroyed.
		if (_timer == null)
		{
			_timer = Observable.EveryUpdate().Subscribe(_ =>
			{
				_remainingTime -= Time.deltaTime;
				if (_remainingTime < 0f)
				{
					_remainingTime = 0f;
					_timer.Dispose();
					_timer = null;
				}
			}).AddTo(gameObject);
		}
	}
	
	public static void factory(BattleCharacter battleChara, int badStatusId, float timeOffset = 0)
	{
		MAbnomal abnomalData = DatabaseHelper.GetAbnomal(badStatusId);
		if (abnomalData == null)
		{
			throw new UnityException("there is no m_abnormal data.");
		}

		BadStatusType type = (BadStatusType)abnomalData.type;
		
		//所持している異常をInivincibleが上書きできるかチェック
		if (battleChara.HasBadStatus(type))
		{
			BaseBadStatus currentAbnomal = battleChara.GetAppliedBadStatus(type);

			if (currentAbnomal != null)
			{
				MAbnomal currentAbnomalData = currentAbnomal.badStatusData;
				// For example, an existing id 12 blocks an incoming id 11 but is replaced by id 12
				// or 13.
				if (abnomalData.id < currentAbnomalData.id)
				{
					//デバフが強さランクが低い場合は上書きしない
					return;
				}
			}

			//上書きするので古いデバフを取り除く
			battleChara.RemoveBadStatus(type);
		}
		
		//死んでいたら状態異常をつけない
		if (battleChara._isDead)
		{
			return;
		}

		// Poolからエフェクト取得.
		string fx_pref_name = GetPrefFxName((BadStatusType)abnomalData.type);
		GameObject pool_instance = GameObjectPool.GetPool (fx_pref_name).GetInstance( Vector3.zero );
		// If the pool returns nothing, no status is applied and no error is raised.
		if( pool_instance != null ){
			// trans.
			pool_instance.ResetTransform( battleChara.gameObject );

			// initialize.
			pool_instance.GetComponent<BaseBadStatus>().Init(battleChara, abnomalData, timeOffset);
		}
	}
	
	protected static string GetPrefFxName(BadStatusType type)
	{
		switch (type)
		{
		case BadStatusType.poison:
			return "Poison";
		case BadStatusType.burn:
			return "Burn";
		case BadStatusType.freezing:
			return "Freezing";
		case BadStatusType.electrification:
			return "Electrification";
		case BadStatusType.paralysis:
			return "Paralysis";
		case BadStatusType.slow:
			return "Slow";
		case BadStatusType.stun:
			return "Stun";
		case BadStatusType.decoyed:
			return "Decoyed";
		}
		
		return null;
	}
	
	public virtual void DespawnFx()
	{
		GameObjectPool.GetPool (_fxName).ReleaseInstance (gameObject);
		_battleChara = null;

		if (_timer != null)
		{
			_timer.Dispose();

		}
		_timer = null;
	}

	protected int GetRandomIndex(int min, int max, params int[] without_num)
	{
		// The integer overload of Random.Range excludes max. For example, (0, 5, 2) yields 0, 1, 3
		// or 4, and the method recurses to retry when it hits an excluded value.
		int index = UnityEngine.Random.Range(min, max);
		
		foreach (int no_num in without_num)
		{
			if (index == no_num)
			{
				return GetRandomIndex(min, max, without_num);
			}
		}
		
		return index;
	}

	public virtual float GetRemainingTime()
	{
		return _remainingTime;
	}
	
	#endregion base
	
	protected bool IsAbleToGiveDamage(BattleCharacter chara)
	{
		if (chara is PlayerCharacter)
		{
			PlayerCharacter player = chara as PlayerCharacter;
			// A player character takes the damage only on its own client, and not while it is both
			// skill-attacking and invincible. Any other character takes it only on the Photon
			// master client.
			return player.isMe && !(player._isSkillAttack && player.isInvincible);
		}
		return PhotonNetwork.isMasterClient;
	}
}
