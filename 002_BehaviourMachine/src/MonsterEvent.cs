/*
 * Supplies the shared event handlers that enemy state machines call, plus the settings and small
 * helpers those handlers use. On enable it finds the owning EnemyCharacter and may spawn a pooled
 * appearance smoke with its sound. Once the skill manager reports it is initialized, it builds one
 * timer per time-elapsed skill condition and drives those timers each frame, together with the
 * effect animators bound to them by skill id. Handlers for down, death, damage and attack states
 * set the character's flags, hide or show body groups and switch attack objects off; subclasses
 * override the virtual ones. BoostActionParam and the speed counter hold movement values for
 * attack motions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BehaviourMachine;
using UnityEngine;
using TooltipAttribute = UnityEngine.TooltipAttribute;

/// <summary>
/// 消滅演出の大きさ
/// </summary>
public enum VanishSize
{
    normal,         // 通常
}

[Serializable]
public class InOutEffect
{
    /// <summary>
    /// 出現演出オブジェクトの名を返す
    /// </summary>
    public string appearName
    {
        get
        {
            // Any size other than large maps to the normal pool name.
            switch (appearSize)
            {
                case AppearSize.normal: return "appearance_effect";
                case AppearSize.large: return "appearance_l_effect";
                default: return "appearance_effect";
            }
        }
    }

    /// <summary>
    /// 消滅演出オブジェクトの名を返す
    /// </summary>
    public string vanishName
    {
        get
        {
            switch (vanishSize)
            {
                case VanishSize.normal: return "vanish_effect";
                default: return "vanish_effect";
            }
        }
    }

    /// <summary>
    /// Set while a pooled appearance instance is out, and cleared when that instance is returned to
    /// the pool.
    /// </summary>
    [HideInInspector]
    public GameObject appearanceObj;                                 // 生成された出現演出インスタンス
    [HideInInspector] public GameObject vanishObj;					// 生成された消滅演出インスタンス
    public AppearSize appearSize;						// 出現演出のサイズ
    public VanishSize vanishSize;						// 消滅演出のサイズ

    public bool useAppearEffect = true;					// 出現演出を使うかどうか
    public bool useVanishEffect = true;					// 消滅演出を使うかどうか

    public Vector3 appearPos = Vector3.zero;				// 出現演出のローカル位置
    public Vector3 appearScale = Vector3.one;				// 出現演出のローカル拡縮
    public Vector3 vanishPos = Vector3.zero;				// 消滅演出のローカル位置
    public Vector3 vanishScale = Vector3.one;				// 消滅演出のローカル拡縮

    /// <summary>
    /// 登場演出のSEです。例：101_1_0_0
    /// </summary>
    public string appearSe_category_no = "4_23";

    /// <summary>
    /// 消滅演出のSEです。例：101_1_0_0
    /// </summary>
    public string vanishSe_category_no = "4_23";
}

/// <summary>
/// 敵キャラクターのイベント制御
/// 1階層目のステートから呼び出される
/// </summary>
public class MonsterEvents : BaseFsmEvents
{
    [HideInInspector]
    public EnemyCharacter _EnemyCharacter;
    protected BattleParam _BattleParam;

    public InOutEffect _InOutEffect;                                                 // 出現消滅演出用のパラメータ

    /// <summary>
    /// True from spawning the appearance smoke until it is returned to the pool.
    /// </summary>
    [ReadOnly]
    public bool _playingAppearance = false;
    /// <summary>
    /// attack_callがスフィアに設定されていたら
    /// </summary>
    [SerializeField]
    bool getAttackCalls = false;
    /// <summary>敵キャラクタが持つ攻撃判定</summary>
    public EnemyAtk[] _attackCalls;
    /// <summary>敵キャラクタが持つエフェクト</summary>
    public GameObject[] effectObject;
    // 反確オン

    public bool _CounterLock = false;

    /// <summary>
    /// The point that SetJumpTarget randomizes. The two Random values that follow are the
    /// half-widths of its x and y ranges.
    /// </summary>
    public Vector3 _Jumptarget = new Vector3(0, 0, 0);
    public float _JumpTargetRandomX = 2;
    public float _JumpTargetRandomY = 0.8f;
    [Serializable]
    public class BoostActionParam
    {
        /// <summary>
        /// 初期
        /// </summary>
        public float initSpd;        
        /// <summary>
        /// 現在の移動速度
        /// </summary>
        public float speed;
        /// <summary>
        /// 最大移動速度
        /// </summary>
        public float MaxSpeed;
        /// <summary>
        /// 最低移動速度
        /// </summary>
        public float MinSpeed;
        /// <summary>
        /// 加速度
        /// </summary>
        public float acceleration;
        /// <summary>
        /// ベクトルから計算したラジアン
        /// </summary>
        public float angle;

        /// <summary>
        /// 移動ベクトル値
        /// </summary>
        public Vector3 mVec3 = new Vector3(0, 0, 0);
        /// <summary>
        /// ターゲットの座標値
        /// </summary>
        public Vector3 targetPos = new Vector3(0, 0, 0);


        /// <summary>
        /// Setting the vector also derives angle in radians with Atan2(y, x): (0,4) gives π/2 and
        /// (-3,0) gives π.
        /// </summary>
        public Vector3 move_vector
        {
            get { return mVec3; }
            set
            {
                angle = Mathf.Atan2(value.y, value.x);
                // The speed is the vector's length in the x-y plane: 5 for (3,4) and (-3,4), 4 for
                // (0,4). z is ignored.
                speed = new Vector2(value.x, value.y).magnitude;
                mVec3 = value;
            }
        }
        
        /// <summary>
        /// Setting the initial speed also restarts the current speed from it.
        /// </summary>
        public float InitialSpd
        {
            get { return initSpd; }
            set
            {
                speed = value;
                initSpd = value;
            }
        }
        public Vector3 NormalizeVector
        {
            get { return mVec3.normalized; }
        }

        public float Magnitude
        {
            get { return mVec3.magnitude; }
        }

        /// <summary>
        /// Adds this frame's acceleration, then clamps. Speed 3, acceleration 10 and a 0.1 s frame
        /// give 4, which is cut to 3.5 if MaxSpeed is 3.5. MinSpeed is applied last, so it wins if
        /// it exceeds MaxSpeed.
        /// </summary>
        public void Update()
        {
            speed += acceleration * Time.deltaTime;
            if (MaxSpeed < speed)
                speed = MaxSpeed;
            if (MinSpeed > speed)
                speed = MinSpeed;
        }

        /// <summary>
        /// Clears the scalars only; mVec3 and targetPos keep their values.
        /// </summary>
        public void ResetStatus()
        {
            initSpd = 0;
            speed = 0;
            MaxSpeed = 0;
            MinSpeed = 0;
            acceleration = 0;
            angle = 0;
        }
    }
    public BoostActionParam _BoostActionParam;
    /// <summary>
    /// Running sum that SpeedCountUpdate adds to and that the enable and disable speed handlers
    /// zero.
    /// </summary>
    float _spd = 0f;
    public float spd_count
    {
        get
        {
            return _spd;
        }
        set
        {
            _spd = value;
        }
    }

    /// <summary>
    /// 攻撃時の移動スピードを取得
    /// </summary>
    public float CharacterSpeed
    {
        get
        {
            // The boost speed scaled by the character's base motion speed ratio; a ratio of 0.5
            // halves it.
            return _BoostActionParam.speed * _EnemyCharacter.motionSpeedRatio.Base;
        }
    }
    /// <summary>
    /// 倒した時に呼ばれるデリゲート
    /// </summary>
    /// <param name="enemy"></param>
    delegate void DeathCall(EnemyCharacter enemy);
    /// <summary>
    /// Chosen in Awake: the tutorial death handler in tutorial scenes and the normal one otherwise.
    /// Die invokes it.
    /// </summary>
    DeathCall death;
    Coroutine skillTimerUpdate;

    /// <summary>
    /// Holds the running Die coroutine. It is null before death starts, after the coroutine
    /// finishes and after disable.
    /// </summary>
    public Coroutine dieroutine = null;

    [TooltipAttribute("敵スキルで使用される時間経過計測用リストを利用して\n時間経過で変化するエフェクトを連動させる")]
    public List<EffectControlTimer> effectControlTimerList = new List<EffectControlTimer>();
    /// <summary>
    /// Links an animator effect to the ConditionTimer with the same skill id. SkillTimerInit
    /// assigns the timer, and SkillTimerUpdate calls Update every frame.
    /// </summary>
    [Serializable]
    public class EffectControlTimer
    {
        public int skillId;
        public EffectController effect = new EffectController();
        public ConditionTimer timer = new ConditionTimer();
        public int actuallyForm
        {
            // The timer's progress mapped to a whole form number: form 3 gives 1 at progress 0.5
            // and 3 at progress 1.0.
            get { return (int)(effect.form * timer.normalizedTime); }
        }

        public void Awake()
        {
            effect.Awake();
        }

        public void Update()
        {
            // An entry with skill id 0 is never driven.
            if (skillId == 0 || timer == null)
                return;
            
            if (effect.effectAnimator != null)
            {
                // 現在の形態が代入される値と異なっていたら代入
                if (effect.effectAnimator.GetInteger("effectForm") != actuallyForm)
                {
                    // エフェクトモーションの形態が増加する場合
                    // <例>
                    // 0→1
                    //  or
                    // 0→1→2
                    if(effect.effectAnimator.GetInteger("effectForm") < actuallyForm)
                    {
                        effect.effectAnimator.SetInteger("effectForm", actuallyForm);
                    }
                    // 逆にエフェクトモーションの形態が減少したら0の形態に戻して終了する
                    // <例>
                    // 2→0
                    //  or
                    // 3→0
                    else if(effect.effectAnimator.GetInteger("effectForm") > actuallyForm)
                    {
                        effect.effectAnimator.SetTrigger("end");
                        effect.effectAnimator.SetInteger("effectForm", 0);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Tracks progress toward a skill condition's elapsed time, exposed as normalizedTime.
    /// </summary>
    [Serializable]
    public class ConditionTimer
    {
        [TooltipAttribute("監視対象のスキルID")]
        public int skillId;
        [TooltipAttribute("スキルの発動条件の中で監視する対象の条件")]
        public int conditionId;

        public TimeElapsedNotStateAbnormalConditionDetail te;

        float spendTime; // 経過時間
        /// <summary>
        /// spendTime divided by timeElapsed: 25 of 50 seconds gives 0.5.
        /// </summary>
        public float normalizedTime { get { return spendTime / timeElapsed; } }
        float timeElapsed = 50; // 比較時間

        internal void Awake()
        {
            Reset();
        }

        public void Reset()
        {
            spendTime = 0;
        }

        /// <summary>
        /// 比較時間を再セットする（任意）
        /// </summary>
        /// <param name="time_elapsed"></param>
        public void SetTimeElapsed(float time_elapsed)
        {
            timeElapsed = time_elapsed;
        }
        
        public void Update()
        {
            // With a linked condition, the time is copied from it. Without one, the timer adds
            // frame time itself and stops at timeElapsed, which keeps normalizedTime at most 1.
            if(te != null)
            {
                spendTime = te.spendTime;
            }
            else
            {
                spendTime += Time.deltaTime;

                if (spendTime > timeElapsed)
                {
                    spendTime = timeElapsed;
                }
            }
        }
    }
    [Serializable]
    public class EffectController
    {
        [TooltipAttribute("エフェクトの形態数")]
        public int form;
        [TooltipAttribute("エフェクトオブジェクト")]
        public GameObject effectObject;
        internal Animator effectAnimator;

        internal void Awake()
        {
            // effectObject must be assigned. effectAnimator stays null if that object has no
            // Animator, and EffectControlTimer.Update then skips it.
            effectAnimator = effectObject.GetComponent<Animator>();
        }
        internal void Reset()
        {
            effectAnimator.SetTrigger("end");
        }
    }

    /// <summary>
    /// One timer per distinct condition id, built by SkillTimerInit.
    /// </summary>
    public List<ConditionTimer> skillConditionTimer = new List<ConditionTimer>();

    protected override void Awake()
    {
        base.Awake();
        // Looked up in the parents when not set in the inspector; the rest of Awake relies on it
        // being found.
        if (_EnemyCharacter == null)
        {
            _EnemyCharacter = GetComponentInParent<EnemyCharacter>();
        }
        // Body groups under the character are collected once here for BodyHide and BodyShow.
        _Bodys.AddRange(_EnemyCharacter.gameObject.GetComponentsInChildren<EnemyBodyGroup>());
        // Keeps the configured down time so that OnDownEnable can restore it after a stun
        // override.
        _downTimeDef = _downTime;
        if (SceneManager._isTutorialScene == true)
        {
            death = SingletonMonoBehaviour<EnemyManager>.instance.TutorialDeath;
        }
        else
        {
            death = SingletonMonoBehaviour<EnemyManager>.instance.Death;
        }
    }
    /// <summary>
    /// Scans every condition of every skill and keeps those of the time-elapsed type, one timer per
    /// conditionId. OnEnable calls this on every enable and this list is not cleared, so the id
    /// check stops re-enables from adding duplicates. Existing timers are reset through Awake
    /// instead.
    /// </summary>
    void SkillTimerInit()
    {
        EnemySkillManager manager = _EnemyCharacter._SkillManager;
        // 存在する敵が持つスキル発動条件を取得
        for (int i = 0; i < manager._SkillList.Count; i++)
        {
            IList<BaseSkillEnemyConditionDetail> cond = manager._SkillList[i]._Condition.conditions;
            for (int o = 0; o < cond.Count; o++)
            {
                var te = cond[o] as TimeElapsedNotStateAbnormalConditionDetail;

                if (te == null)
                {
                    continue;
                }
                // すでに監視要素として追加されているか
                bool isAlreadyExist = false;
                for (int k = 0; k < skillConditionTimer.Count; k++)
                {
                    if (skillConditionTimer[k].conditionId == cond[o].conditionId)
                    {
                        isAlreadyExist = true;
                        break;
                    }
                }
                if (isAlreadyExist)
                {
                    continue;
                }

                ConditionTimer ct = new ConditionTimer();
                ct.skillId = manager._SkillList[i]._Data.id;
                ct.conditionId = cond[o].conditionId;
                ct.SetTimeElapsed(te.elapsedTime);
                ct.te = te;

                skillConditionTimer.Add(ct);
            }
        }
        if (skillConditionTimer.Count > 0) // 要素があった時だけアップデートで監視する
        {
            for (int i = 0; i < skillConditionTimer.Count; i++)
            {
                skillConditionTimer[i].Awake();
                // Each effect entry is bound to the timer with its skill id. If two conditions
                // share a skill id, the later timer ends up bound.
                for (int k = 0; k < effectControlTimerList.Count; k++)
                {
                    if(skillConditionTimer[i].skillId == effectControlTimerList[k].skillId)
                    {
                        effectControlTimerList[k].timer = skillConditionTimer[i];
                        effectControlTimerList[k].Awake();
                    }
                }
            }
        }
    }

    IEnumerator SkillTimerUpdate()
    {
        // Runs while any timer exists. Timers update before effects, so each effect reads this
        // frame's progress.
        while (skillConditionTimer.Count > 0)
        {
            for (int sct_i = 0; sct_i < skillConditionTimer.Count; sct_i++)
            {
                skillConditionTimer[sct_i].Update();
            }

            // エフェクト制御ギミックのアップデート
            for (int ectl_i = 0; ectl_i < effectControlTimerList.Count; ectl_i++)
            {
                effectControlTimerList[ectl_i].Update();
            }

            yield return null;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (_EnemyCharacter == null)
        {
            _EnemyCharacter = GetComponentInParent<EnemyCharacter>();
        }

        if (_EnemyCharacter != null)
        {
            _BattleParam = _EnemyCharacter._BattleParam;
        }

        // 生成演出初期化
        // すでにバトルシーンにて生成してスモークがアクティブになっている場合、敵の煙を出さないようにする
        if ((SingletonPhotonMonoBehaviour<BattleStage>.hasInstance && SingletonPhotonMonoBehaviour<BattleStage>.instance.isBattleStart == true && SingletonMonoBehaviour<StageManager>.instance != null && SingletonMonoBehaviour<StageManager>.instance._CurrentWaveCount != 0 && BattleStage._smokeFxActive == true) || (TutorialBattleStage.instance != null && TutorialBattleStage.instance.isBattleStart == true))
        {
            // Reached only once battle has begun: on a non-zero wave with smoke active in a battle
            // stage, or in a started tutorial battle. The instance is parented to the enemy with
            // the configured local placement and is returned after 3 seconds by ReleaseApearance.
            if (_InOutEffect.useAppearEffect) {
                GameObject ads = GameObjectPool.GetPool(_InOutEffect.appearName).GetInstance();
                ads.transform.parent = _EnemyCharacter.transform;
                ads.transform.localPosition = _InOutEffect.appearPos;
                ads.transform.localScale = _InOutEffect.appearScale;
                _playingAppearance = true;
                _InOutEffect.appearanceObj = ads;
                StartCoroutine(ReleaseApearance());
                // The sound plays in any battle stage, and in the tutorial unless it mutes
                // appearances. Only the first two underscore-separated parts are parsed, so "4_23"
                // plays category 4, number 23.
                if ((TutorialBattleStage.instance != null && !TutorialBattleStage.instance.mute_appearance)
                    || SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
                {
                    var seAttribute = _InOutEffect.appearSe_category_no.Split('_');
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                        int.Parse(seAttribute[0]),
                        int.Parse(seAttribute[1]), 0, false, -1, 0.05f);
                }
            }
        }
        
        _JumpActionParam._active = false;
        
        // Skill timers are built only after the skill manager reports it is initialized. Their
        // update coroutine starts only if some time-elapsed condition exists.
        this.WaitThenCallbackRoutine(
            () => _EnemyCharacter._SkillManager.Initialized,
            () =>
            {
                SkillTimerInit();
                if (skillConditionTimer.Count > 0)
                {
                    skillTimerUpdate = StartCoroutine(SkillTimerUpdate());
                }
            });
    }

    IEnumerator ReleaseApearance()
    {
        yield return new WaitForSeconds(3.0f);
        // The null check skips the release when ReleaseApearanceNow has already returned the
        // instance.
        if (_InOutEffect.appearanceObj != null) {
            GameObjectPool.GetPool(_InOutEffect.appearName).ReleaseInstance(_InOutEffect.appearanceObj);
            _InOutEffect.appearanceObj = null;
            _playingAppearance = false;
        }
    }

    /// <summary>
    /// Returns the smoke at once when the enemy is disabled, as the coroutine stops with it; the
    /// pool may already be gone while the scene unloads.
    /// </summary>
    private void ReleaseApearanceNow()
    {
        if (_InOutEffect.appearanceObj != null) {
            GameObjectPool pool = GameObjectPool.GetPool(_InOutEffect.appearName);
            if (pool != null) pool.ReleaseInstance(_InOutEffect.appearanceObj);
            _InOutEffect.appearanceObj = null;
        }
        _playingAppearance = false;
    }

    public void InitEnemyWeaponGroup()
    {
        // Expects every attack call's weapon group to be an EnemyWeaponGroup.
        for (int i = 0; i < _attackCalls.Length; ++i)
        {
            (_attackCalls[i]._WeaponCollGroup as EnemyWeaponGroup).InitBadStatusType();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OffAttackCall();
        // 強制ぱな
        ReleaseApearanceNow();
        // A fresh jump parameter set is installed, so no jump values carry over into the next
        // enable.
        _JumpActionParam = new JumpActionParam();
        dieroutine = null;
    }
    public virtual void OnEntry()
    {
        if (_EnemyCharacter == null)
        {
            _EnemyCharacter = GetComponentInParent<EnemyCharacter>();
        }
    }

    public virtual void OnDmgBlownStartEnable()
    {
        OffAttackCall();
    }

    public virtual void OnDmgBlownEndEnable()
    { }

    public virtual void OnDownEnable()
    {
        _EnemyCharacter._isDown = true;
        _EnemyCharacter._isJump = false;
        // The watcher starts before the stun check, so it runs whichever down time is chosen.
        StartCoroutine(OnDownUpdate());

        // A stun among the bad statuses fixes the down time at 5; otherwise the configured value
        // saved in Awake is restored.
        foreach (var type in _EnemyCharacter._BadStatusTypeList)
        {
            if (type == BadStatusType.stun)
            {
                _downTime = 5;
                return;
            }
        }
        _downTime = _downTimeDef;
    }

    IEnumerator OnDownUpdate()
    {
        // Waits one frame before checking. Then, each frame while down, it sends a wake event if
        // the character is frozen and another event if it has died.
        yield return null;
        while(_BattleChara._isDown)
        {
            if(_EnemyCharacter.isFreezing)
            {
                _EnemyCharacter._fsm.SendEvent(-411014428); // 凍結起き
            }
            if(_EnemyCharacter._isDead)
            {
                _EnemyCharacter._fsm.SendEvent(-2033500694);
            }
            yield return null;
        }
    }

    public virtual void OnDownDisable()
    {
        _EnemyCharacter._isDown = false;
        // Sky enemies get their airborne flag back when they get up.
        if (_EnemyCharacter._isSkyEnemy)
        {
            _EnemyCharacter._isJump = true;
        }
    }

    public virtual void OnDieEnable()
    {
        dieroutine = StartCoroutine(Die());
    }

    IEnumerator Die()
    {
        // After 0.2 seconds the vanish sound plays, parsed the same way as the appearance sound.
        // Then the death handler chosen in Awake receives the character.
        yield return new WaitForSeconds(0.2f);
        var seAttribute = _InOutEffect.vanishSe_category_no.Split('_');
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
            int.Parse(seAttribute[0]),
            int.Parse(seAttribute[1]), 0, false, -1, 0.05f);
        dieroutine = null;
        death(_EnemyCharacter);
    }

    public virtual void OnDmgSEnable()
    {
    }

    public virtual void OnDmgSDisable()
    {
    }

    public virtual void OnAtkEnable()
    {
    }

    public virtual void OnAtkDisable()
    {
    }

    public virtual void OnResetDisable()
    {
        _BattleParam.def /= _DefenseUp;
    }

    /// <summary>
    /// Toggles all body groups collected in Awake; BodyShow reverses it.
    /// </summary>
    public void BodyHide()
    {
        for (int i = 0, max = _Bodys.Count; i < max; i++)
        {
            _Bodys[i].gameObject.SetActive(false);
        }
    }

    public void BodyShow()
    {
        for (int i = 0, max = _Bodys.Count; i < max; i++)
        {
            _Bodys[i].gameObject.SetActive(true);
        }
    }

    public virtual void OffAttackCall()
    {
        // Null arrays and null entries are skipped, so partly filled inspector arrays are
        // tolerated.
        if (_attackCalls != null)
        {
            for (int i = 0, max = _attackCalls.Length; i < max; i++)
            {
                if (_attackCalls[i] != null)
                {
                    _attackCalls[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public virtual void OffEffect()
    {
        if(effectObject != null)
        {
           for(int i = 0; i < effectObject.Length; ++i)
            {
                if (effectObject[i] != null)
                {
                    effectObject[i].gameObject.SetActive(false);
                }
            }
        }
    }
    public virtual void OnHitReceived()
    {
    }


    List<EnemyBodyGroup> _Bodys = new List<EnemyBodyGroup>();

    int _DefenseUp = 1;
    public virtual void SpeedCountEnable()
    {
        spd_count = 0;
    }

    public virtual void SpeedCountUpdate(Vector3 _spd)
    {
        // Adds the vector's x-y length, computed as |x / cos(angle)|. For (3,4) the angle is 0.927
        // rad and its cosine 0.6, so 3 / 0.6 adds 5. This equals the length whenever x is nonzero.
        float angle = Mathf.Atan2(_spd.y, _spd.x);
        float speed = Mathf.Abs(1 / Mathf.Cos(angle) * _spd.x);
        spd_count += speed;
    }

    public virtual void SpeedCountDisable()
    {
        spd_count = 0;
    }

    protected override void OnValidate()
    {
        base.OnValidate();
    }

    public void SetJumpTarget()
    {
        // x is random within ±_JumpTargetRandomX, y is 1.8 below the battle stage's local y with a
        // ±_JumpTargetRandomY spread, and z stays the enemy's. Stage y 0 and a spread of 0.8 give
        // y between -2.6 and -1.0. A BattleStage instance must exist.
        _Jumptarget = new Vector3(UnityEngine.Random.Range(-_JumpTargetRandomX, _JumpTargetRandomX), SingletonPhotonMonoBehaviour<BattleStage>.instance.transform.localPosition.y + UnityEngine.Random.Range(-1.8f - _JumpTargetRandomY, -1.8f + _JumpTargetRandomY), _EnemyCharacter.transform.position.z);
    }

    /// <summary>
    /// Default down time, overwritten in Awake with _downTime's configured value.
    /// </summary>
    protected float _downTimeDef = 1f;
    public float _downTime = 1;
}
