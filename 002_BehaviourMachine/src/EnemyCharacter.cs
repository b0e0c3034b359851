/*
 * Runs a networked enemy through its battle life: it joins the global enemy lists, picks a target
 * and times attack cooldowns each frame, takes damage, dies and goes back into the pool. Only the
 * authority applies HP loss and does the targeting. That is the master client, or a client whose
 * network sync was switched off. Other clients show hit feedback and wait for the synced result.
 * Stats are copied from a quest wave-enemy database record looked up by master id. EnemyUtil first
 * rewrites that id for the stage level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BehaviourMachine;

/// <summary>
/// RequireComponent makes Unity add a Shaker, PhotonView and NetworkCharacter, so the GetComponent
/// fallbacks in AwakeRun and OnEnableRun find one.
/// </summary>
[Serializable, RequireComponent(typeof(Shaker), typeof(PhotonView), typeof(NetworkCharacter))]
public class EnemyCharacter : BattleCharacter
{
	// FSM events that hand the enemy to a tutorial script: stop its AI, then play the scripted state.
	public const string S_INACTION = "S_INACTION";
	public const string S_TUTORIAL = "S_TUTORIAL";
	public int enemy_no;
	[HideInInspector]
	public MonsterEvents _MonsterEvents;
	public EnemyWeaponGroup _MainWeaponGroup;
	public EnemyBodyGroup _MainBodyGroup;
	public WaitingSettings waitingSettings;
	public Shaker _shaker;
	/// <summary>
	/// Set together with _targetPlayerChara by SelectTarget; a null value forces reselection on the
	/// next authority frame.
	/// </summary>
	public GameObject _target;
	public bool _ignoreSelectTarget;
	public PlayerCharacter _targetPlayerChara;
	BattleGridSystem _targetBattleGridSystem;
	public Transform _weapon;
	public Transform _body;
	public Vector3 _jumpVec;
	public bool isAttacker;
	public bool isCounterAttacker;
	Transform _hpBar;
	Transform _hpBarInner;
	int _winceSValue;
	int _winceLValue;

	/// <summary>
	/// Values are explicit, so casting gives 50, 100 or 150 rather than 0, 1, 2.
	/// </summary>
	public enum EnemyWeightType
	{
		Default = 100,
		Light = 50,
		Heavy = 150
	}

	public int _EnemyMasterId;
	public int _EnemyBreed;
	public float _walkSpeed = 1.0f;
	public float _runSpeed = 3.0f;
	/// <summary>
	/// Seconds since the last target selection, reset to 0 whenever SelectTarget runs from
	/// UpdateRun.
	/// </summary>
	protected float _timer;
	protected float _targetWaitTime = 4.0f;
	public bool _atkWait;
	float _atkTimer;
	public float _atkWaitTime = 3.0f;
	public float _reactionTime = 0.25f;
	public float _startWaitTIme = 2.0f;
	public bool _rangeType;
	public bool _forceAtk;
	public bool _haveGuard;
	public int _attackerPer = 50;
	public int _waiterAtkPer = 30;
	public EnemyWeightType WeightType = EnemyWeightType.Default;
	public bool AIDisable;
	public EventRandomSelect _eventRandomSelect;
	public HitBox[] _hitBoxes;
	public PartsBreakManager _breakManager;
	public Summons summons;
	public GameObject summonsRoot;
	public MQuestMapBattleWaveEnemy _mQuestMapBattleWaveEnemy;
	public bool firstHitPlayerGrid;
	private bool _isFirstAttacked;
	private int _abnomal_detail_id = 0;

	public EnemySkillManager _SkillManager;

	public override BodyCollGroup MainBodyGroup
	{
		get
		{
			return _MainBodyGroup;
		}
	}

	/// <summary>
	/// With _ignoreSelectTarget set, the grid given through the setter is returned. Otherwise the
	/// grid follows the player SelectTarget last chose, and the setter's value is ignored.
	/// </summary>
	public BattleGridSystem targetBattleGridSystem
	{
		get
		{
			if (_ignoreSelectTarget)
				return _targetBattleGridSystem;
			else
			{
				if (_targetPlayerChara != null)
					return _targetPlayerChara._GridSystem;
				else return null;
			}
		}
		set
		{
			_targetBattleGridSystem = value;
		}
	}

	public Rect enemyMovableRect
	{
		get
		{
			return BackgroundInfo._CurMovableRect;
		}
	}

	/// <summary>
	/// True while MonsterEvents holds a running death routine; false when no event script is
	/// attached.
	/// </summary>
	public bool isDying
	{
		get
		{
			return _MonsterEvents != null && _MonsterEvents.dieroutine != null;
		}
	}

	public int _Abnomal_Detail_ID
	{
		get
		{
			return _abnomal_detail_id;
		}
	}

	public event System.Action<string> EventMessage;

	public event System.Action guardHitEffectEvent;

	/// <summary>
	/// Paired with BeforeOnDestroyRun, which removes the same entry; its null check covers the list
	/// having been cleared already.
	/// </summary>
	protected override void BeforeAwakeRun()
	{
		BattleCharacterList.enemies.Add(this);
	}

	protected override void BeforeOnDestroyRun()
	{
		if(BattleCharacterList.enemies != null)
			BattleCharacterList.enemies.Remove(this);
	}

	protected override void AwakeRun()
	{
		base.AwakeRun();
		// Ranged enemies get a 2 second attack cooldown instead of the default 3.
		if (_rangeType)
			_atkWaitTime = 2.0f;
		_startWaitTIme = UnityEngine.Random.Range(0.5f, 1.0f);

		if (_BattleParam == null)
			_BattleParam = new BattleParam();
		if (_MainWeaponGroup == null)
			_MainWeaponGroup = this.GetComponentsInChildren<EnemyWeaponGroup>(true)[0];
		if (_MainBodyGroup == null)
		{
			// Takes the first body group flagged as main. For example, flags [false, true, false]
			// stop the loop at i = 1. If none is flagged, the first group found is used.
			var bodyGroup = this.GetComponentsInChildren<EnemyBodyGroup>();
			int i = 0;
			for (i = 0; i < bodyGroup.Length && !bodyGroup[i]._isMainBody; i++) { }
			if (i < bodyGroup.Length)
				_MainBodyGroup = bodyGroup[i];
			else
				_MainBodyGroup = bodyGroup[0];
		}
		if (_eventRandomSelect == null) {
			_eventRandomSelect = GetComponent<EventRandomSelect> ();
		}
		// Only searched when the inspector left the array empty, and needs a child named
		// "hitboxes".
		if (_hitBoxes.Length == 0)
			_hitBoxes = transform.FindChild("hitboxes").gameObject.GetComponentsInChildren<HitBox>();
		if(_hitBoxes.Length == 0)
			Debug.LogError("hitboxを取得できませんでした");
		if (networkCharacter == null)
			networkCharacter = GetComponent<NetworkCharacter>();
		networkCharacter.ApplyCharacter(this);
		networkCharacter.ResetTransition();
		if (photonView == null)
			photonView = GetComponent<PhotonView>();
		if (_MonsterEvents == null)
			_MonsterEvents = this._BaseFsmEvents as MonsterEvents;
		_breakManager = GetComponent<PartsBreakManager>();

		// On non-master clients outside the tutorial, the enemy is deactivated and registered in
		// the pool straight away.
		if (!SceneManager._isTutorialScene && PhotonNetwork.isMasterClient == false)
			PrepareOnBattleStart();

	}

	/// <summary>
	/// Runs each time a pooled enemy is activated. It marks its stage status active, joins the
	/// active list, resolves child transforms and resets the per-spawn flags.
	/// </summary>
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		if (this.enemy_no != 0)
		{
			// Only enemies with a non-zero number that the stage knows about get their status
			// flagged.
			if (SingletonMonoBehaviour<StageManager>.instance.EnemyStatuses.ContainsKey(this.enemy_no))
				SingletonMonoBehaviour<StageManager>.instance.EnemyStatuses[this.enemy_no].isActivated = true;
		}
		// Starts facing -1, which LateUpdateRun turns into a -180 weapon yaw.
		_direction = -1;
		SingletonMonoBehaviour<EnemyManager>.instance._activeEnemies.Add(this);

		if (skeletonAnimation != null)
			_flipper = skeletonAnimation.transform.Find("flipper");
		if (_weapon == null)
			_weapon = transform.FindChild("weapon");
		if (_body == null)
			_body = transform.FindChild("body");
		if (_fsm == null)
			_fsm = transform.GetComponentsInChildren<StateMachine>(true)[0];
		_shaker = skeletonAnimation.GetComponent<Shaker>();
		if (_shaker == null)
		{
			_shaker = gameObject.transform.GetComponent<Shaker>();
		}
		_shaker.target = skeletonAnimation.transform;

		if (_hpBar == null)
		{
			_hpBar = skeletonAnimation.transform.FindChild("hp_bar");
			_hpBarInner = _hpBar.Find("inner_bar");
			// The inner bar is tinted only for an enemy tagged RemotePlayer whose view this client
			// owns.
			if (this.tag == "RemotePlayer" && photonView.isMine && _hpBarInner != null && _hpBarInner.GetComponent<SpriteRenderer>() != null)
			{
				_hpBarInner.GetComponent<SpriteRenderer>().color = new Color32(146, 255, 82, 255);
			}
		}

		_counterFlag = false;
		firstHitPlayerGrid = false;
		networkCharacter.charaInitialized = true;

		invincibleTime = 0.3f; //スポーン時の、Fadein中やHPバー表示中の無敵時間が一瞬で消化されないよう、ディレイ効かしてあげる。

		isFlashing = false;	//ゲットした時に敵がキラキラエフェクトが残ったままなのを治す。(isFlashingがONになったままになってる。)


		//追加処理：フリークエスト対策
		if (_mQuestMapBattleWaveEnemy.skill_id > 0)
		{
			// A skill manager is attached only when the wave record has a positive skill id;
			// UpdateRun then ticks it each frame.
			_SkillManager = this.gameObject.AddComponent<EnemySkillManager>();
			_SkillManager.Init(_mQuestMapBattleWaveEnemy.skill_id, this);
		}

	}

	public void OnReturnInPool()
	{
		if(skeletonAnimation) skeletonAnimation.enabled = true;
	}

	protected override void UpdateRun()
	{
		base.UpdateRun();

		if (_fsm == null)
			return;
		// Targeting and the attack cooldown run only on the authority: the master client, or any
		// client whose sync ChangeAreaSync disabled.
		if (PhotonNetwork.isMasterClient || this.networkCharacter.enabled == false)
		{
			_timer += Time.deltaTime;
			// Retargets after _targetWaitTime seconds or at once when there is no target. With the
			// default 4, that is the first frame after 4 accumulated seconds.
			if (_timer > _targetWaitTime || _target == null)
			{
				_timer = 0;
				SelectTarget();
			}
			if (_atkWait)
			{
				_atkTimer += Time.deltaTime;
				// _atkWait clears once more than _atkWaitTime has accumulated, 3 seconds by
				// default or 2 for ranged enemies.
				if (_atkTimer > _atkWaitTime)
				{
					_atkWait = false;
					_atkTimer = 0;
				}
			}
		}

		//追加処理：フリークエスト対策
		if (_SkillManager != null)
		{
			// Skills are checked on every client, outside the authority branch.
			_SkillManager.CheckAndRunSkills();
		}

	}

	protected override void OnDisableRun()
	{
		// Releases any attacker or counter-attacker slot held in EnemyManager so a pooled enemy
		// holds no role while inactive.
		if (isAttacker)
		{
			isAttacker = false;
			SingletonMonoBehaviour<EnemyManager>.instance.InActiveAttacker(this);
		}
		if (isCounterAttacker)
		{
			isCounterAttacker = false;
			SingletonMonoBehaviour<EnemyManager>.instance.InActiveCounterAttacker(this);
		}

		SingletonMonoBehaviour<EnemyManager>.instance._activeEnemies.Remove(this);

		if (_targetPlayerChara != null)
			_targetPlayerChara._TargeterEnemies.Remove(this);

		// The hurt box is re-enabled so the next spawn starts hittable even if it was turned off.
		_MainBodyGroup.gameObject.SetActive(true);
		StopBadStatusAll();
		this._isFirstAttacked = false;
		this.networkCharacter.ResetPosInit();
	}

	protected override void OnMotionEnd(string aAnimationName)
	{
		base.OnMotionEnd(aAnimationName);
		// Forwards the end of any motion to the currently enabled FSM state as one fixed event id.
		_fsm.enabledState.SendEvent(-144545761);
	}

	public override void AdjustMotion(Vector3 correctPlayerPos)
	{
		if (skeletonAnimation != null && !string.IsNullOrEmpty(skeletonAnimation.AnimationName))
		{
			float moveDistance = Vector3.Distance(correctPlayerPos, this.transform.position);
			int animationHash = skeletonAnimation.AnimationName.GetHashCode();
			// Above 0.05 units of drift, idle switches to walk; below 0.04, walk switches back.
			// Between those values neither fires and the current motion holds, so a distance of
			// 0.045 while walking stays walk.
			if (animationHash == "idle".GetHashCode() && moveDistance > 0.05f)
			{
				string nextMotion = "walk";
				AnimationState nextMotionState = this.GetComponent<Animation>()[nextMotion];
				nextMotionState.wrapMode = WrapMode.Loop;
				this.GetComponent<Animation>().Play(nextMotion);
			}
			else if (animationHash == "walk".GetHashCode() && moveDistance < 0.04f)
			{
				string nextMotion = "idle";
				AnimationState nextMotionState = this.GetComponent<Animation>()[nextMotion];
				nextMotionState.wrapMode = WrapMode.Loop;
				this.GetComponent<Animation>().Play(nextMotion);
			}
		}
	}

	protected override void LowLateUpdate()
	{
		UpdateHpBar();
	}

	protected override void LateUpdateRun()
	{
		base.LateUpdateRun();
		// Copies y into local z so depth follows vertical position on screen.
		this.transform.SetLocalPositionZ(transform.localPosition.y);
		if (_weapon != null)
		{
			_weapon.localPosition = skeletonAnimation.transform.localPosition;
			if (_direction < 0)
                _weapon.SetEulerAnglesY(-180);
            else
                _weapon.SetEulerAnglesY(0);
		}
		if (_body != null)
		{
			_body.localPosition = skeletonAnimation.transform.localPosition;
		}
        // X is clamped to the background's movable area only while ignoreMovable is false, which
        // ChangeAreaSync(true) ensures. Y is always clamped to the base movableRect.
        if (!ignoreMovable)
        {
            if (this.transform.position.x < enemyMovableRect.xMin)
                this.transform.SetPositionX(enemyMovableRect.xMin);
            else if (this.transform.position.x > enemyMovableRect.xMax)
                this.transform.SetPositionX(enemyMovableRect.xMax);
        }
		if (this.transform.position.y < this.movableRect.yMin)
		    this.transform.SetPositionY(this.movableRect.yMin);
		else if (this.transform.position.y > this.movableRect.yMax)
            this.transform.SetPositionY(this.movableRect.yMax);
	}



    /// <summary>
    /// Deactivates the enemy and adds it to PoolManager as an inactive entry. The entry holds the
    /// prefab name without "(Clone)", the view id and the master id.
    /// </summary>
    public void PrepareOnBattleStart()
    {
        Poolee poolee = new Poolee();
		poolee.Enemyobj = this.gameObject;
        poolee.Enemyobj.SetActive(false);
        this.name = this.gameObject.name.Replace("(Clone)", string.Empty);
        EnemyCharacter enemyChara = this.GetComponent<EnemyCharacter>();
        poolee.PrefabName = this.gameObject.name;
        if (photonView != null)
        {
			// The summons component receives the same Photon view id as the pool entry.
			poolee.ViewId = summons.viewID = photonView.viewID; 
        }

        int index = 0;
		// Instantiation data with exactly one element is read as the stage enemy index, and that
		// status slot records this view id. Any other shape links nothing.
		if (photonView.instantiationData != null)
		{
			object[] value = photonView.instantiationData;
			if (value.Length == 1)
			{
				index = (int)value[0];
				SingletonMonoBehaviour<StageManager>.instance.EnemyStatuses[index].viewId = photonView.viewID;
			}
		}

		poolee.EnemyCharacter = enemyChara;
        poolee.EnemyId = _EnemyMasterId;
        poolee.IsActive = false;
        PoolManager.AddPool(poolee);
        // Only enemies that are not summoned count toward the stage's loaded pool count.
        if ( !summons.isSummoned )
        {
            SingletonMonoBehaviour<StageManager>.instance._LoadedPoolCount++;
        }
    }

	/// <summary>
	/// Picks the nearest living player by straight-line distance, skipping null and downed players.
	/// Only a strictly smaller distance replaces the current pick, so ties keep the earlier player.
	/// For example, distances 5, 3 (downed) and 4 choose the player at 4. With none left, it falls
	/// back to the local player.
	/// </summary>
	public virtual void SelectTarget()
	{
		if (_ignoreSelectTarget)
			return;
		float near = 0;
		GameObject t = null;
		var pos = transform.position;
		if (BattleCharacterList.players.Count > 0)
		{
			foreach (var p in BattleCharacterList.players)
			{
				if (p == null)
					continue;
				if (p._isDown)
					continue;
				if (t == null)
				{
					t = p.gameObject;
					near = Vector3.Distance(pos, t.transform.position);
				}
				else if (Vector3.Distance(pos, p.gameObject.transform.position) < near)
				{
					t = p.gameObject;
					near = Vector3.Distance(pos, t.transform.position);
				}
			}
		}

		if (t == null && PlayerCharacter.LocalPlayer != null)
			t = PlayerCharacter.LocalPlayer.gameObject;

		_target = t;

		if (_target)
		{
			_targetPlayerChara = _target.GetComponent<PlayerCharacter>();
		// Adds this enemy to the chosen player's targeter list once; repeated selection of the
		// same player adds no duplicate.
		if (!_targetPlayerChara._TargeterEnemies.Contains(this))
		    _targetPlayerChara._TargeterEnemies.Add(this);
		}

	}

	public IEnumerator AttackerTime()
	{
		// After 15 seconds, the attacker slot is released if the flag is still set;
		// CounterAttackerTime does the same after 6.
		yield return new WaitForSeconds(15.0f);
		if (isAttacker)
		{
			SingletonMonoBehaviour<EnemyManager>.instance.InActiveAttacker(this);
		}
	}

	public IEnumerator CounterAttackerTime()
	{
		yield return new WaitForSeconds(6.0f);
		if (isCounterAttacker)
		{
			SingletonMonoBehaviour<EnemyManager>.instance.InActiveCounterAttacker(this);
		}
	}

	protected override void SetHurtBoxActive(bool active)
	{
		_MainBodyGroup.gameObject.SetActive(active);
	}

	/// <summary>
	/// Hit effects show on every call. Positive damage on a living enemy shows a label and a shake.
	/// Non-master clients outside the tutorial stop there and leave HP untouched, starting the
	/// blown reaction only when the hit would be lethal. The authority subtracts HP, kills at zero
	/// and broadcasts it. Zero or negative damage returns false; positive damage returns true, even
	/// on a dead enemy.
	/// </summary>
	public override bool OnDamage(int damage, Vector3 pos, BattleDamageType type, BattleHitType hittype)
	{
		// willDeath compares before subtraction: with hp 30, a hit of 30 counts as lethal, so a
		// guarding enemy still shows the normal effect.
		ShowHitEffect(pos, type, hittype, _BattleParam.hp <= damage);
		if (!_isDead)
		{
			// Any hit on a living enemy ends the stage's initial wait state.
			if (SingletonMonoBehaviour<StageManager>.instance._InitialWaitState)
				SingletonMonoBehaviour<StageManager>.instance._InitialWaitState = false;
		}
		if (damage > 0)
		{
			if (!_isDead)
			{
				var labelPos = (this.transform.position) + new Vector3(0.0f, 2.6f, 0.0f);
				var damageLabelObj = ShowDamageLabel(damage, labelPos, type, hittype);
				ShowCriticalMissFx(damageLabelObj.transform.localPosition + Vector3.up, hittype);
				if (_shaker != null)
				{
                	_shaker.DoShake(0.12f, 0.08f, 0.01f);
				}
				if (!PhotonNetwork.isMasterClient && !SceneManager._isTutorialScene)
				{
					if (_BattleParam.hp - damage <= 0)
					{
						ToDmgBlown(DmgBlownType.normal);
					}
					return true;
				}
				_BattleParam.hp -= damage;
				UpdateHpBar();
				if (_BattleParam.hp <= 0.0f)
				{
					GoDeath();
					CallOnGoDeathSync(enemy_no);
				}
				if (_LastReceivedDamage.target != null)
				{
					CallOnSyncFirstAttacked(_LastReceivedDamage.target as PlayerCharacter);
				}
				else
				{
					Debug.LogError(string.Format("_LastReceivedDamage.target is null. : {0}", this.name));
				}
				SingletonMonoBehaviour<EnemyManager>.instance.ActiveCounterAttacker(this);
				// A counter reaction starts only when none is already running and the hit is not a
				// bad-status tick.
				if (!_counterFlag) 
				{
					if (type != BattleDamageType.bad_status)
						OnHitReceived();
				}
			}
			return true;
		}
		else
		{
			var pos_ = (this.transform.position) + new Vector3(0.0f, 2.6f, 0.0f);
			if (hittype == BattleHitType.miss)
			{
				ShowCriticalMissFx(pos_, hittype);
			}
			else
			{
				ShowDamageLabel(damage, pos_, type, hittype);
				_shaker.DoShake(0.16f, 0.2f, 0.03f);
			}
			return false;
		}
	}

	public void CheckFirstAttacked(PlayerCharacter player)
	{
		// One-shot per spawn, since OnDisableRun clears the flag; ranking credit goes only to a
		// local first attacker.
		if (!_isFirstAttacked)
		{
			_isFirstAttacked = true;
			if (player == PlayerCharacter.LocalPlayer && BattleResultRanking.instance != null)
				BattleResultRanking.instance.CountFirstAtk(player, 1);
		}
	}

	public void CallOnSyncFirstAttacked(PlayerCharacter player)
	{
		if (!_isFirstAttacked)
		{
			CheckFirstAttacked(player);
			if(!PhotonNetwork.offlineMode)
				photonView.RPC("OnSyncFirstAttacked", PhotonTargets.OthersBuffered, new object[] { player.photonView.viewID });
		}
	}

	protected override void ToDmgBlownPlaySound()
	{
	}

	/// <summary>
	/// Forces HP to zero and marks the enemy dead locally and, outside local mode, in the stage
	/// status for enemy_no. Then it clears bad statuses and received skill effects before the blown
	/// motion and the death count.
	/// </summary>
	public void GoDeath()
	{
		_BattleParam.hp = 0f;
		_isDead = true;
		//リモートキャラはマスター側で判定しリモート側に反映されるのを待つ
		if (!SingletonMonoBehaviour<StageManager>.instance._isLocalMode)
			SingletonMonoBehaviour<StageManager>.instance.EnemyStatuses[enemy_no].isDead = true;
		this.StopBadStatusAll();
		SingletonMonoBehaviour<SkillManager>.instance.CancelReceivedEffect(this);

		ToDmgBlown(DmgBlownType.normal);
		OnDeathMoment();
	}

	/// <summary>
	/// Counts the defeat for the battle stage outside the tutorial and always notifies the free
	/// quest manager; subclasses may extend it.
	/// </summary>
	protected virtual void OnDeathMoment()
	{
		if ( SceneManager._isTutorialScene == false )
		{
			SingletonPhotonMonoBehaviour<BattleStage>.instance.CountUpDefeatEnemy(_EnemyMasterId);
		}

		FreeQuestManager.instance.DefeatEnemy(this);
	}

	public void ShowHitEffect(Vector3 showPos, BattleDamageType type, BattleHitType hittype, bool willDeath = false)
	{
		// Nothing is shown when hit effects are off globally or for bad-status ticks. A guarding
		// enemy fires guardHitEffectEvent instead unless the hit is lethal.
		if (!BattleStage._hitFxActive)
			return;

		if (type == BattleDamageType.bad_status)
			return;

		if (_isGuard && !willDeath)
		{
			guardHitEffectEvent();
			return;
		}

		switch (type)
		{
			case BattleDamageType.slashed:
				if (_LastReceivedDamage.target != null)
					(_LastReceivedDamage.target as PlayerCharacter).PlaySEOnAtkHit();
				break;
			case BattleDamageType.beated:
				if (_LastReceivedDamage.target != null)
					(_LastReceivedDamage.target as PlayerCharacter).PlaySEOnAtkHit();
				break;
			case BattleDamageType.magic:
			case BattleDamageType.fire:
			case BattleDamageType.ice:
			case BattleDamageType.volt:
			case BattleDamageType.light:
			case BattleDamageType.dark:
				SingletonMonoBehaviour<SoundManager>.instance.StackSE(3, 3);
				break;
			default:
				break;
		}

		// The pooled effect gets a random spin and up to 0.2 units of jitter, and sits 0.01 in
		// front of the enemy in z.
		var hitEffect = GetHitEffectObjFromPool(type);
		hitEffect.transform.Rotate(0, 0, UnityEngine.Random.Range(0f, 360f));
		hitEffect.transform.position = showPos + UnityEngine.Random.insideUnitSphere * 0.2f;
		hitEffect.transform.SetPositionZ(this.transform.position.z - 0.01f);
	}

	private GameObject ShowDamageLabel(int damage, Vector3 showPos, BattleDamageType type, BattleHitType hittype)
	{
		var dmgobj = GameObjectPool.GetPool("damage_label").GetInstance(Vector3.zero);
		var dmg = dmgobj.GetComponent<DamageLabel>();

		// Criticals are moved 5 units toward negative z and drawn with a larger size argument in
		// orange.
		if (hittype == BattleHitType.critical)
		{
			dmgobj.transform.position = showPos + new Vector3(0, 0, -5f);
			dmg.EnemyDamage(damage, 1.6f, new Color(1f, 0.65f, 0f));
		}
		else
		{
			dmgobj.transform.position = showPos;
			dmg.EnemyDamage(damage, 1.1f);
		}

		return dmgobj;
	}

	/// <summary>
	/// A counter is refused when one is running, the enemy is dead, or the state name contains
	/// DMGBLOWN in any case. Freezing and stunning refuse it too. _counterFlag resets on the next
	/// enable.
	/// </summary>
	public void OnHitReceived()
	{
		if (_counterFlag)
			return;
		if (_isDead)
			return;
		string curStateName = this._fsm.enabledState.stateName.ToUpper();
		if (curStateName.Contains("DMGBLOWN"))
			return;
		if (isFreezing || isStunning)
			return;
		_counterFlag = true;
		_MonsterEvents.OnHitReceived();
	}

	protected override void ShowRecoveryLabel(int recovery, Vector3 showPos)
	{
		var dmgobj = GameObjectPool.GetPool("damage_label").GetInstance(Vector3.zero);
		// Recovery numbers sit 3 units above the given position, in green.
		showPos.y += 3.0f;
		dmgobj.transform.position = showPos;
		var dmg = dmgobj.GetComponent<DamageLabel>();
		dmg.EnemyDamage(recovery, Color.green);
	}

	public void ChangeAreaSync(bool isSync)
	{
		// True restores network sync and x clamping. False turns both off, which also makes
		// UpdateRun treat this client as the authority.
		if (isSync)
		{
			if (networkCharacter != null)
			{
				networkCharacter.enabled = true;
			}
			ignoreMovable = false;
		}
		else
		{
			if (networkCharacter != null)
			{
				networkCharacter.enabled = false;
			}
			ignoreMovable = true;
		}
	}

	public virtual void SetMasterId(int enemy_id)
	{
		// Without a loaded stage, the raw id is kept; otherwise EnemyUtil rewrites it for the
		// stage level before stats load.
		if (SingletonMonoBehaviour<StageManager>.instance._Stage == null)
			_EnemyMasterId = enemy_id;
		else
			_EnemyMasterId = EnemyUtil.GetEnemyIdByLv(enemy_id);
		InitBattleParam();
	}

	public override void InitBattleParam()
	{
		_mQuestMapBattleWaveEnemy = DatabaseHelper.GetQuestMapBattleWaveEnemy(_EnemyMasterId);
		// A missing record logs and returns, leaving the previous stats in place.
		if (_mQuestMapBattleWaveEnemy == null)
		{
			Debug.LogError("Exception : No such EnemyMasterID = " + _EnemyMasterId);
			return;
		}
		_EnemyBreed = _mQuestMapBattleWaveEnemy.enemy_breed;

		_BattleParamBase = new BattleParam();
		_BattleParamBase.hp_max = _mQuestMapBattleWaveEnemy.hp;
		_BattleParamBase.atk = _mQuestMapBattleWaveEnemy.atk;
		_BattleParamBase.def = _mQuestMapBattleWaveEnemy.def;
		_BattleParamBase.spell_atk = _mQuestMapBattleWaveEnemy.spell_atk;
		_BattleParamBase.spell_def = _mQuestMapBattleWaveEnemy.spell_def;
		_BattleParamBase.avoid = _mQuestMapBattleWaveEnemy.avoid;
		_BattleParamBase.critical = _mQuestMapBattleWaveEnemy.critical;
		_BattleParamBase.down_atk = _mQuestMapBattleWaveEnemy.down_atk;
		_BattleParamBase.down_def = _mQuestMapBattleWaveEnemy.down_def;
		_BattleParamBase.stagger_atk = _mQuestMapBattleWaveEnemy.stagger_atk;
		_BattleParamBase.stagger_def = _mQuestMapBattleWaveEnemy.stagger_def;

		_BattleParamBase.element.fire_atk = _mQuestMapBattleWaveEnemy.fire_atk;
		// Element defences are stored as hundredths (150 becomes 1.5), while element attacks are
		// copied unchanged.
		_BattleParamBase.element.fire_def = _mQuestMapBattleWaveEnemy.fire_def / 100f;

		_BattleParamBase.element.ice_atk = _mQuestMapBattleWaveEnemy.ice_atk;
		_BattleParamBase.element.ice_def = _mQuestMapBattleWaveEnemy.ice_def / 100f;

		_BattleParamBase.element.thunder_atk = _mQuestMapBattleWaveEnemy.thunder_atk;
		_BattleParamBase.element.thunder_def = _mQuestMapBattleWaveEnemy.thunder_def / 100f;

		_BattleParamBase.element.light_atk = _mQuestMapBattleWaveEnemy.light_atk;
		_BattleParamBase.element.light_def = _mQuestMapBattleWaveEnemy.light_def / 100f;

		_BattleParamBase.element.dark_atk = _mQuestMapBattleWaveEnemy.dark_atk;
		_BattleParamBase.element.dark_def = _mQuestMapBattleWaveEnemy.dark_def / 100f;

		_abnomal_detail_id = _mQuestMapBattleWaveEnemy.abnomal_detail_id;

		if (_MonsterEvents != null)
			_MonsterEvents.InitEnemyWeaponGroup();

		int resistID = _mQuestMapBattleWaveEnemy.abnormal_resist_id;
		var resists = DatabaseHelper.GetMQuestMapBattleWaveEnemyResistList(resistID);
		// Each resist row sets the defence rate for one abnormal-status type.
		foreach (MQuestMapBattleWaveEnemyResist res in resists)
		{
			_BattleParamBase.badstatus_ratio.SetDefRate((BadStatusType)res.abnormal_type, res.resist_probability);
		}

		// Effective stats are base times multiplier plus additive bonus, and HP starts full.
		_BattleParam = _BattleParamBase * _BattleParamMul;
		_BattleParam += _BattleParamAdd;
		_BattleParam.hp = _BattleParam.hp_max;
	}

	public override void UpdateBattleParam()
	{
		base.UpdateBattleParam();

		// Recomputes the stats but keeps current HP: at 40 of 100 with max raised to 120, HP stays
		// 40.
		float hp = _BattleParam.hp;
		_BattleParam = _BattleParamBase * _BattleParamMul;
		_BattleParam += _BattleParamAdd;
		_BattleParam.hp = hp;
	}

	protected void UpdateHpBar()
	{
		// Scales the inner bar by hp over max, so 25 of 100 gives an x scale of 0.25.
		Action<float, float> onValueUpdated = (x_hp, x_maxhp) =>
		{
			_hpBarInner.SetLocalScaleX(x_hp / x_maxhp);
		};

		UpdateHpBar(_hpBarInner, onValueUpdated);
	}

	protected override bool StunCheck(int randomNumber)
	{
		// The hit threshold is (25 + 25 × lotteryCount) × max(1, stun_factor). With factor 1 and
		// no lotteries, 25 hits trigger a draw. lotteryCount then becomes 1, and the stun lands
		// when randomNumber is below 50. The next draw needs 50 hits and passes below 80.
		if (this.stunStatus.hitCount >= (25 + 25 * this.stunStatus.lotteryCount) * Math.Max(1, _mQuestMapBattleWaveEnemy.stun_factor))
		{
			this.stunStatus.lotteryCount++;
			if (20 + 30 * this.stunStatus.lotteryCount > randomNumber)
			{
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// Caches the sibling EnemyCharacter when the component awakes in edit mode.
/// </summary>
public class EnemyCharacterExtension : DefaultManagedExecInEdit
{
	public EnemyCharacter _EnemyCharacter;

	protected override void AwakeEdit()
	{
		base.AwakeEdit();

		_EnemyCharacter = GetComponent<EnemyCharacter>();
	}
}




	public class EnemyUtil : MonoBehaviour
	{
		public static int GetEnemyIdByLv(int enemyId, EnemyCharacter summonsEnemy = null)
		{
			// The id is returned unchanged when there is no stage, when stage level 1 is zero, or
			// when a given summon has level zero.
			if (SingletonMonoBehaviour<StageManager>.instance._Stage == null || (SingletonMonoBehaviour<StageManager>.instance._Stage.wave_enemy_level_1 == 0) || summonsEnemy != null && summonsEnemy.summons.lv == 0)
			{
				return enemyId;
			}

			string lv = string.Empty;
			if (summonsEnemy == null)
			{
				lv = SingletonMonoBehaviour<StageManager>.instance._Stage.wave_enemy_level_1.ToString();
			}
			else
			{
				lv = summonsEnemy.summons.lv.ToString();
			}
			// Splices the level digits into the decimal id, keeping the digits from index 4
			// onward. For id 1000500, level 3 gives "100" + "3" + "500", so 1003500, and level 12
			// gives 1012500.
			string strEnemyId = enemyId.ToString();

			// フリークエストではレベルの桁数が3→4桁に変わるため処理を分ける
			switch (lv.Length)
			{
				case 1:
					// 130予定ならば100桁目までは同じなので、残りを加算する。
					enemyId = (strEnemyId.Substring(0, 3) + lv + strEnemyId.Substring(4)).ToInt();
					break;

				case 2:
					// 1030予定ならば1000桁目までは同じなので、残りを加算する。
					enemyId = (strEnemyId.Substring(0, 2) + lv + strEnemyId.Substring(4)).ToInt();
					break;

				case 3:
					// 10030予定ならば10000桁目までは同じなので、残りを加算する。
					enemyId = (strEnemyId.Substring(0, 1) + lv + strEnemyId.Substring(4)).ToInt();
					break;

				default:
					// A level with four or more digits logs and returns the id unchanged.
					Debug.LogError("Lvの桁数が不正です");
					break;
			}
			return enemyId;
		}
	}
