/*
 * Base component for characters in battle. It holds battle stats as base, additive and
 * multiplicative sets, a list of bad statuses, stagger, down and stun counters, and an
 * invincibility timer. Each frame UpdateRun decays the counters, counts invincibility down,
 * switches the hurt box and tints the body by the newest active bad status. Damage, healing,
 * reactions and status changes run locally and are mirrored to other clients through PhotonView
 * RPCs. Reactions flow through AddReaction into ToDmgS or ToDmgBlown, which fire state machine
 * events once ValidateDmgEvent accepts the current state.
 */
#define _DEBUGLOGFATAL

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Unity adds a Shaker to the GameObject when this component is added and none is present.
/// </summary>
[RequireComponent(typeof(Shaker))]
public abstract class BattleCharacter : CharacterComponent
{
    // ---- Common Param ----
    public BaseFsmEvents    _BaseFsmEvents;
    // パラメータ
    public BattleParam      _BattleParam;
    /// <summary>
    /// Set to null in AwakeRun; Hp, HpMax, Attack, Defence, HpRecovery and AddReaction dereference
    /// it without a null check, so they need it assigned first.
    /// </summary>
    public BattleParam      _BattleParamBase; // 実際のレベルやクラスによるパラメータ
    /// <summary>
    /// Starts as BattleParam.zero in AwakeRun and is rebuilt by UpdateBattleParam from
    /// _BattleParamAddDic.
    /// </summary>
    public BattleParam      _BattleParamAdd; // パラメータ加算値
    /// <summary>
    /// Starts as BattleParam.one and is rebuilt by UpdateBattleParam, which adds each
    /// _BattleParamMulDic entry onto one with the + operator.
    /// </summary>
    public BattleParam      _BattleParamMul; // パラメータ乗算値
    [HideInInspector]
    public Dictionary<object, BattleParam> _BattleParamAddDic; // パラメータ加算値 ID毎
    [HideInInspector]
    public Dictionary<object, BattleParam> _BattleParamMulDic; // パラメータ乗算値 ID毎
    // バッドステータス一覧
    public List<BadStatusType> _BadStatusTypeList;
    /// <summary>
    /// Status objects in the order they were added; IsActiveBadStatus and GetAppliedBadStatus read
    /// this list.
    /// </summary>
    protected List<BaseBadStatus>   _BadStatusList;

    public NetworkCharacter networkCharacter;
    public PhotonView       photonView;
    public ActionFactorSet  _ActionFactorSet;
    public bool             _isGuard;
    public bool             _isDown;
    public bool _isSkyEnemy;
    public bool _isSuperArmor;

    // とりあえず
    [SerializeField, ReadOnly]
    private int _down;
    [SerializeField, ReadOnly]
    private int _stagger;
    /// <summary>
    /// Seconds between decay steps of _stagger and _down.
    /// </summary>
    private float _recoverReactionTime = 1f;

    private float _recoverReactionTimer = 0;
    protected int _recoverValue = 10;

    public virtual Transform actualTransform
    {
        get
        {
            return transform;
        }
    }

    public virtual Vector3 actualPosition
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    // 暗黙的な解除時間
    private float   _invincibleTime;
    /// <summary>
    /// Flashing turns on only when a positive value larger than the current one is set. Smaller
    /// positive values, like the per-frame decrease in UpdateRun, leave it unchanged. Zero or below
    /// turns it off. For example, going from 0.5 to 2 starts flashing, and flashing stops once the
    /// countdown reaches 0.
    /// </summary>
    public float invincibleTime {
        get
        {
            return _invincibleTime;
        }
        set
        {
            if ( value > 0 && _invincibleTime < value )
            {
                isFlashing = true;
            }
            else if ( value <= 0 )
            {
                isFlashing = false;
            }
            _invincibleTime = value;
        }
    }
    // 無敵有効状態
    public bool isInvincible { get { return invincibleTime > 0; } }
    // 無敵スキル使用時間倍率
    public float invincibleTimeSkillRatio = 1;

    public bool isFlashing;
    public bool _isDead;
    private bool _isDeadEnd;
    public bool isDeadEnd
    {
        get
        {
            return _isDeadEnd;
        }
        set
        {
            if ( _isDeadEnd != value )
            {
                _isDeadEnd = value;
            }
        }
    }

    /// <summary>
    /// イベント処理を停止しているかどうか
    /// </summary>
    public bool isFreezing
    {
        // True while any of the four listed types is in _BadStatusTypeList. ValidateDmgEvent uses
        // this to refuse reactions while the character is alive, and AddReaction uses it to skip
        // applying stun.
        get
        {
            for (int i = 0; i < _BadStatusTypeList.Count; i++)
            {
                switch (_BadStatusTypeList[i])
                {
                    case BadStatusType.freezing:
                    case BadStatusType.electrification:
                    case BadStatusType.paralysis:
                    case BadStatusType.sleeping:
                        return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// スタン状態 ※フィールドで名前が被っていた為、最後にsを付けてます
    /// ダウンもとりあえず状態的に、気絶状態と見なしてスタンに分類しています
    /// </summary>
    public bool isStunning
    {
        // Reads the type list only, so a stun entry counts until it is removed, whatever its
        // remaining time.
        get
        {
            for (int i = 0; i < _BadStatusTypeList.Count; i++)
            {
                BadStatusType _statusType = _BadStatusTypeList[i];
                if (_statusType == BadStatusType.stun )
                    return true;
            }
            return false;
        }
    }
    /// <summary>
    /// AddReaction raises hitCount by NormalIncrementalCount or RapidStunIncrementalCount and
    /// clears hitCount and lotteryCount. The remaining constants are not read in this class.
    /// </summary>
    [Serializable]
    public class Stun
    {
        public const int FirstCount = 25;
        public const int IntervalCount = 25;
        public const int BossInitialProbability = 0;
        public const int BossIncrementalProbability = 0;
        public const int MobInitialProbability = 20;
        public const int MobIncrementalProbability = 30;
        public const int NormalIncrementalCount     = 1;
        public const int RapidStunIncrementalCount  = 20;

        public int hitCount;
        public int lotteryCount;
    }
    public Stun stunStatus;
    /// <summary>
    /// Seconds since the last AddReaction call. AddReaction reads it and resets it to 0 before any
    /// early return.
    /// </summary>
    private float stunTimer;

    public bool _stopMove = false;
    public bool _counterFlag;

    [Serializable]
    public class SkillRelatedInfo
    {
        public bool received_damage_0;
        public bool is_super_armor;
        public float combo_up_ratio = 1;
        public float attack_area_ratio = 1;
        public float dodge_invincible_timeratio = 1; // 現状使ってない
    }
    public SkillRelatedInfo _SkillRelatedInfo;

    public abstract BodyCollGroup MainBodyGroup { get; }

    /// <summary>
    /// Buffer reused by RemoveBadStatus(BadStatusType); Clear keeps its capacity between calls.
    /// </summary>
    private List<BaseBadStatus> removeeBadStatus = new List<BaseBadStatus>( 30 );

    // 最後に被ダメージを受けた対象・ダメージ量・残HP・経過時間を記録
    [Serializable]
    public struct LastReceivedDamage
    {
        public int             damage;
        public float           prev_hp;
        public BattleCharacter target;
        public float           time;
    }
    /// <summary>
    /// time grows every frame in UpdateRun and goes back to 0 in SetLastDamageAndTarget; target
    /// decides the knockback direction in ToDmgBlown.
    /// </summary>
    public LastReceivedDamage _LastReceivedDamage;

    // 最後に被ダメージを受けた対象・ダメージ量・残HP
    [Serializable]
    public struct LastAttacked
    {
        public int             damage;
        public float           prev_hp;
        public BattleCharacter target;
    }
    /// <summary>
    /// Written by the victim's SetLastDamageAndTarget onto the attacker; only target and damage are
    /// set in this class.
    /// </summary>
    public LastAttacked _LastAttacked;

    /// <summary>
    /// BeforeAwakeRun runs before the resets below, so anything it writes to the parameter fields,
    /// dictionaries or status list is overwritten here.
    /// </summary>
    protected override void AwakeRun()
    {
        base.AwakeRun();

        BeforeAwakeRun();

        _BattleParamAdd = BattleParam.zero;
        _BattleParamMul = BattleParam.one;
        _BattleParamAddDic = new Dictionary<object, BattleParam>();
        _BattleParamMulDic = new Dictionary<object, BattleParam>();
        _BattleParam = null;
        _BattleParamBase = null;
        _BadStatusList = new List<BaseBadStatus>();

        if (_fsm == null)
        {
            // Takes the first StateMachine among children, inactive ones included; indexing [0]
            // throws IndexOutOfRangeException when there is none.
            _fsm = GetComponentsInChildren<BehaviourMachine.StateMachine>(true)[0];
        }

        if ( _BaseFsmEvents == null )
        {
            _BaseFsmEvents = _fsm.GetComponentsInChildren<BaseFsmEvents>(true)[0];
        }

        if (_ActionFactorSet == null)
        {
            _ActionFactorSet = GetComponent<ActionFactorSet>();
        }

        // In a battle scene the character is parented under the battle stage, or under the
        // tutorial stage when no battle stage instance exists.
        if ( SceneManager._isBattleScene )
        {
            if ( BattleStage.hasInstance ) {
                actualTransform.parent = BattleStage.instance.transform;
            } else {
                actualTransform.parent = TutorialBattleStage.instance.transform;
            }
        }
    }

    /// <summary>
    /// Runs on every enable, so a character that is enabled again starts with cleared stun,
    /// stagger, down and death flags.
    /// </summary>
    protected override void OnEnableRun()
    {
        base.OnEnableRun();

        // Chain数を初期化
        stunStatus.hitCount = 0;
        stunStatus.lotteryCount = 0;

        _isDown = false;
        _stagger = 0;
        _down = 0;
        _isDead = false;
        _isDeadEnd = false;

        // 皿で使っていた都合上、OnEnableに持ってきました
        // 問題内容：OnEnableを通らないので、ゼロとして死んでいる
        if (_isSkyEnemy)
        {
            _isJump = true;
        }
        else if (!_isJump || float.IsNaN(_height))
        {
            _isJump = false;
        }

        _isHeightSynchro = true;
    }

    protected override void UpdateRun()
    {
        base.UpdateRun();

        // リアクションリカバー時間
        _recoverReactionTimer += Time.deltaTime;
        // The timer keeps growing while _BattleParam is null, so the first decay step happens on
        // the first frame after it is assigned.
        if (_BattleParam != null && _recoverReactionTimer > _recoverReactionTime)
        {
            // The cast applies before the division, so stagger_def 55.9 gives (int)55 / 10 = 5 per
            // step, and any defence below 10 gives no decay.
            _stagger -= (int)_BattleParam.stagger_def / 10; // 1秒あたりの回復量(10分の1/min)
            _down -= (int)_BattleParam.down_def / 10; // 同上
            if (_stagger < 0) { _stagger = 0; }
            if (_down < 0) { _down = 0; }

            _recoverReactionTimer = 0;
        }

        // Assigning through the property updates isFlashing. A negative result first stores the
        // negative value and clears flashing, then the clamp stores 0.
        invincibleTime -= Time.deltaTime;
        if (invincibleTime < 0)
        {
            invincibleTime = 0;
        }

        // Called every frame, so the hurt box is off for exactly as long as invincibleTime stays
        // above zero.
        SetHurtBoxActive(!isInvincible);

        stunTimer += Time.deltaTime;

        _LastReceivedDamage.time += Time.deltaTime;

        UpdateBodyColorModulation();
    }

    protected override void OnDestroyRun()
    {
        BeforeOnDestroyRun();
    }

    protected abstract void BeforeAwakeRun();
    protected abstract void BeforeOnDestroyRun();
    protected abstract void SetHurtBoxActive(bool active);
    public abstract void InitBattleParam();

    /// <summary>
    /// Unlike the type list checks, this needs a status object with time left.
    /// </summary>
    bool IsActiveBadStatus(BadStatusType type)
    {
        for (int i = 0, cnt = _BadStatusList.Count; i < cnt; ++i)
        {
            BaseBadStatus badStatus = _BadStatusList[i];
            if (badStatus.badStatusType == type && badStatus.GetRemainingTime() > 0)
            {
                return true;
            }
        }
        return false;
    }

    void UpdateBodyColorModulation()
    {
        // Walks the type list from the newest entry back. The first active type with a colour case
        // wins, and types without a case, such as stun or sleeping, let the search continue.
        for (int i = 0, cnt = _BadStatusTypeList.Count; i < cnt; ++i)
        {
            BadStatusType type = _BadStatusTypeList[cnt - i - 1];
            if (IsActiveBadStatus(type))
            {
                switch (type)
                {
                    case BadStatusType.burn:
                        baseColor = new Color32(200, 59, 59, 255);
                        alternateColor = new Color32(134, 102, 102, 255);
                        colorModulationSpeed = 8;
                        return;
                    case BadStatusType.electrification:
                        baseColor = new Color32(190, 179, 48, 255);
                        alternateColor = new Color32(134, 131, 102, 255);
                        colorModulationSpeed = 8;
                        return;
                    case BadStatusType.freezing:
                        baseColor = new Color32(59, 152, 200, 255);
                        alternateColor = new Color32(102, 123, 134, 255);
                        colorModulationSpeed = 8;
                        return;
                    case BadStatusType.paralysis:
                        baseColor = new Color32(200, 82, 179, 255);
                        alternateColor = new Color32(134, 102, 128, 255);
                        colorModulationSpeed = 8;
                        return;
                    case BadStatusType.poison:
                        baseColor = new Color32(131, 59, 200, 255);
                        alternateColor = new Color32(119, 102, 134, 255);
                        colorModulationSpeed = 8;
                        return;
                }
            }
        }
        // Reached when no active type has a colour; the slow speed of 1 pairs with two equal grey
        // colours.
        baseColor = Color.gray;
        alternateColor = Color.gray;
        colorModulationSpeed = 1;   // おそらくこっちの色を使ってる
    }
    
    /// <summary>
    /// Nothing is recorded while _BattleParam is null. prev_hp is the hp at the time of this call,
    /// whether damage has been subtracted already depends on the caller.
    /// </summary>
    public void SetLastDamageAndTarget( int damage, BattleCharacter target, bool isRPCCall = false )
    {
        if (_BattleParam == null)
        {
            return;
        }

        _LastReceivedDamage.damage = damage;
        _LastReceivedDamage.prev_hp = _BattleParam.hp;
        _LastReceivedDamage.time   = 0;

        if ( target != null )
        {
            _LastReceivedDamage.target = target;

            target._LastAttacked.target = this;
            target._LastAttacked.damage = damage;

            // Passing isRPCCall as true records the data without sending another RPC, so a call
            // made while handling the synced message is not sent back out.
            if (!isRPCCall)
            {
                // The attacker is sent as its PhotonView ID, since the object reference cannot
                // cross the network.
                CallOnSetLastDamageAndTargetSync(damage, target.photonView.viewID);
            }
        }
    }

    private void CallOnSetLastDamageAndTargetSync( int damage, int target_view_id )
    {
        photonView.RPC( "OnSetLastDamageAndTargetSync", PhotonTargets.Others, damage, target_view_id );
    }

    /// <summary>
    /// Only rebuilds the add and multiply sets; combining them into _BattleParam is left to
    /// overrides or callers. An empty dictionary leaves zero or one.
    /// </summary>
    public virtual void UpdateBattleParam()
    {
        _BattleParamAdd = BattleParam.zero;
        if ( _BattleParamAddDic.Count > 0 ) {
            foreach ( var param in _BattleParamAddDic )
            {
                _BattleParamAdd += param.Value;
            }
        }

        _BattleParamMul = BattleParam.one;
        if ( _BattleParamMulDic.Count > 0 ) {
            foreach ( var param in _BattleParamMulDic )
            {
                _BattleParamMul += param.Value;
            }
        }
    }

    /// <summary>
    /// Both null checks return silently without touching the gauge.
    /// </summary>
    protected virtual void UpdateHpBar(object hpBar,Action<float,float> changeHpGage)
    {
        if ( _BattleParam == null )
        {
            return;
        }

        if ( hpBar == null )
        {
            return;
        }

        // Negative hp is shown as 0 but left negative in _BattleParam.
        float hp = _BattleParam.hp;
        if ( hp < 0 )
        {
            hp = 0;
        }

        // This clamp is written back, so hp_max 0 becomes 1 permanently; the gauge then gets (0,
        // 1) for hp -12.
        if ( _BattleParam.hp_max < 1 )
        {
            _BattleParam.hp_max = 1;
        }

        changeHpGage( hp, _BattleParam.hp_max );
    }

    /// <summary>
    /// Sends only the add and multiply sets as JSON; receivers must rebuild the final stats
    /// themselves.
    /// </summary>
    public void CallOnUpdateBattleParamSync()
    {
        string addJson = _BattleParamAdd.ToJson();
        string mulJson = _BattleParamMul.ToJson();

        photonView.RPC( "OnUpdateBattleParamSync" , PhotonTargets.Others , addJson, mulJson);
    }


    public int AttackType
    {
        get
        {
            return 1;
        }
    }

    /// <summary>
    /// These accessors throw NullReferenceException while _BattleParam is null.
    /// </summary>
    public float Hp
    {
        get
        {
            return _BattleParam.hp;
        }
        set
        {
            _BattleParam.hp = value;
        }
    }

    public float HpMax
    {
        get
        {
            return _BattleParam.hp_max;
        }
        set
        {
            _BattleParam.hp_max = value;
        }
    }

    public float Attack
    {
        get
        {
            return _BattleParam.atk;
        }
        set
        {
            _BattleParam.atk = value;
        }
    }

    public float Defence
    {
        get
        {
            return _BattleParam.def;
        }
        set
        {
            _BattleParam.def = value;
        }
    }

    // バド付与メソッド
    public BaseBadStatus GetAppliedBadStatus(BadStatusType type)
    {
        // Returns the earliest-added status object of the type. Enumerable.First throws
        // InvalidOperationException when no object matches, so the two lists must agree.
        if (_BadStatusTypeList.ContainsTarget(type))
        {
            return _BadStatusList.Where(bs => bs.badStatusType == type).First();
        }
        return null;
    }
    public bool HasBadStatus(BadStatusType type)
    {
        return _BadStatusTypeList.Contains(type);
    }
    public void AddBadStatus(BaseBadStatus badStatus)
    {
        // Duplicates are allowed: applying poison twice leaves two poison objects and two poison
        // type entries.
        _BadStatusList.Add(badStatus);
        _BadStatusTypeList.Add(badStatus.badStatusType);
    }

    /// <summary>
    /// Collected first and removed afterwards so the list is not changed while it is being walked.
    /// Every matching entry is removed from the type list, even when several statuses of that
    /// type existed.
    /// </summary>
    public void RemoveBadStatus(BadStatusType type)
    {
        // DespawnFx is called for each match during the walk, before the removals that follow.
        removeeBadStatus.Clear();
        for (int i = 0; i < _BadStatusList.Count; i++)
        {
            BaseBadStatus badStatus = _BadStatusList[i];
            if (badStatus.badStatusType == type)
            {
                removeeBadStatus.Add(badStatus);

                // FX削除
                badStatus.DespawnFx();
            }
            
        }
        for (int i = 0; i < removeeBadStatus.Count; i++)
            _BadStatusList.Remove(removeeBadStatus[i]);
        _BadStatusTypeList.RemoveAll(t => t == type);
    }

    public void RemoveBadStatus(BaseBadStatus badStatus)
    {
        // List.Remove drops only the first matching type entry, so with two poison statuses,
        // removing one leaves poison still listed.
        _BadStatusList.Remove(badStatus);
        _BadStatusTypeList.Remove(badStatus.badStatusType);

        // FX削除
        badStatus.DespawnFx();
    }
    /// <summary>
    /// Effects are despawned before both lists are cleared, because clearing first would lose the
    /// references.
    /// </summary>
    public void StopBadStatusAll()
    {
        for (int i = 0; i < _BadStatusList.Count; ++i )
        {
            _BadStatusList[i].DespawnFx();
        }

        _BadStatusList.Clear();
        _BadStatusTypeList.Clear();
    }
    public void CallOnBadStatusApplySync(int abnormalId, float timeOffset = 0)
    {
        // The offset is wrapped in Fixed before being sent; the status itself is identified by
        // abnormalId.
        photonView.RPC("OnBadStatusApplySync", PhotonTargets.Others, abnormalId, new Fixed(timeOffset));
    }
    // HP回復
    public void HpRecovery( float maxHpRatio = 0 , int fixedValue = 0 )
    {
        // Ceiling applies to the percentage before integer division. 0.3f * 100 is slightly above
        // 30 in float, so Ceiling alone would give 31; subtracting 0.0001 gives 30. With hp_max
        // 1234 that yields 37020 / 100 = 370, plus fixedValue.
        int recovery = (int)(_BattleParam.hp_max * System.Math.Ceiling(( maxHpRatio * 100 - 0.0001f ))) / 100 + fixedValue; // 最大HPの整数割合を回復。 -0.0001f を間へはさんで回復割合を切り上げることで微妙に出る 1 ポイント程度のズレをうめる

        HpRecoveryInternal( recovery, Vector3.zero); // HP回復
        // Applied locally first, then sent; the RPC carries the amount as a short, so only values
        // inside the short range arrive unchanged.
        CallOnHpRecoverySync( recovery, Vector3.zero );
    }

    public virtual void HpRecoveryInternal(int recovery, Vector3 pos = default(Vector3))
    {
        // Dead characters and amounts of zero or less get no healing and no label.
        if (_isDead) return;

        if (recovery > 0)
        {
            _BattleParam.hp += recovery;
            if (_BattleParam.hp > _BattleParam.hp_max)
            {
                _BattleParam.hp = _BattleParam.hp_max;
            }

            // Vector3.zero stands for no position here, so HpRecovery's zero places the label at
            // the character; an exact world origin cannot be requested.
            if (pos == default(Vector3))
            {
                pos = transform.position;
            }

            // ここで数字をだす(中で成功失敗の演出も出す)text
            ShowRecoveryLabel(recovery, pos);
        }
    }

    private void CallOnHpRecoverySync(int recovery, Vector3 pos = default(Vector3))
    {
        photonView.RPC("OnHpRecoverySync", PhotonTargets.Others, (short)recovery, new FixedVector3(pos));
    }

    protected abstract void ShowRecoveryLabel(int recovery, Vector3 pos);

    //==============================================
    // 被ダメ
    public abstract bool OnDamage(int damage, Vector3 pos, BattleDamageType type, BattleHitType hittype);

    public void CallOnDamage( int damage , Vector3 pos , BattleDamageType type , BattleHitType hittype )
    {
        // The bool result of OnDamage is ignored, and the RPC is sent regardless of it whenever
        // online.
        this.OnDamage( damage , pos , type , hittype );

        if (PhotonNetwork.offlineMode == false) {
            // Position and enum values are compacted to FixedVector3 and bytes for the RPC.
            photonView.RPC("OnDamageSync", PhotonTargets.Others, damage, new FixedVector3(pos) , (byte)type , (byte)hittype );
        }
    }

    protected void CallOnGoDeathSync( int enemyNo )
    {
        photonView.RPC( "OnGoDeathSync" , PhotonTargets.Others, enemyNo );
    }

    public void CallOnSubClientHateToMaster(int PlayerIndex,int hate)
    {
        photonView.RPC("OnSubClientHateToMaster" , PhotonTargets.MasterClient, PlayerIndex, hate);
    }

    protected void ShowCriticalMissFx(Vector3 pos, BattleHitType hittype)
    {
        GameObject criticalMissFx = null;
        // Hit types other than critical, miss and weakpoint show no effect.
        switch (hittype)
        {
            case BattleHitType.critical:
                criticalMissFx = GameObjectPool.GetPool("critical_miss_fx").GetInstance(pos); // 0.2フレームのズレに注意
                criticalMissFx.GetComponent<CriticalMissFx>().StartCritical();
                break;
            case BattleHitType.miss:
                criticalMissFx = GameObjectPool.GetPool("critical_miss_fx").GetInstance(pos); // 0.2フレームのズレに注意
                criticalMissFx.GetComponent<CriticalMissFx>().StartMiss();
                break;
            case BattleHitType.weakpoint:
                criticalMissFx = GameObjectPool.GetPool("critical_miss_fx").GetInstance(pos); // 0.2フレームのズレに注意
                criticalMissFx.GetComponent<CriticalMissFx>().StartWeakpoint();
                break;
        } 
    }
    
    protected GameObject GetHitEffectObjFromPool(BattleDamageType type)
    {
        GameObject effect = null;
       
        // Each damage type has its own pool, and unknown types fall back to the beat effect.
        // Instances come out at the origin, so the caller has to place them.
        switch ( type )
        {
            case BattleDamageType.slashed:
                effect = GameObjectPool.GetPool("hit_effect_slash").GetInstance(Vector3.zero); // ここで
                break;
            case BattleDamageType.beated:
                effect = GameObjectPool.GetPool("hit_effect_beat").GetInstance(Vector3.zero); // ここで
                break;
            case BattleDamageType.magic:
                effect = GameObjectPool.GetPool("hit_effect_magic").GetInstance(Vector3.zero); // ここで
                break;
            case BattleDamageType.fire:
                effect = GameObjectPool.GetPool("hit_effect_fire").GetInstance(Vector3.zero); // ここで
                break;
            case BattleDamageType.ice:
                effect = GameObjectPool.GetPool("hit_effect_ice").GetInstance(Vector3.zero); // ここで
                break;
            case BattleDamageType.ice_easy:
                effect = GameObjectPool.GetPool("hit_effect_ice_easy").GetInstance(Vector3.zero); // ここで
                break;
            case BattleDamageType.volt:
                effect = GameObjectPool.GetPool("hit_effect_volt").GetInstance(Vector3.zero); // ここで
                break;
            case BattleDamageType.light:
                effect = GameObjectPool.GetPool("hit_effect_light").GetInstance(Vector3.zero); // ここで
                break;
            case BattleDamageType.dark:
                effect = GameObjectPool.GetPool("hit_effect_dark").GetInstance(Vector3.zero); // ここで
                break;
            default:
                effect = GameObjectPool.GetPool("hit_effect_beat").GetInstance(Vector3.zero); // ここで
                break;
        }

        return effect;
    }

    public void HitStopFx(BattleHitType hittype)
    {
    }

    // サーバのみ実行する
    public void CallOnAddReactionSync(short knockBackAmount, short knockBackTime, int stagger, int down, bool isReaction, bool rapidStun, DmgBlownType type, int randomNumber)
    {
        // Runs the reaction locally before broadcasting; type and randomNumber travel as bytes, so
        // values above 255 arrive wrapped on other clients.
        AddReaction(knockBackAmount, knockBackTime, stagger, down, isReaction, rapidStun, type, randomNumber);
        if (PhotonNetwork.offlineMode == false)
        {
            photonView.RPC("OnAddReactionSync", PhotonTargets.Others, knockBackAmount, knockBackTime, stagger, down, isReaction, rapidStun, (byte)type, (byte)randomNumber);
        }
    }

    private DmgReactionType ToDmgReactionType(DmgBlownType type, bool isStunning)
    {
        // DmgBlownType.row maps to the low reactions, and unlisted values fall back to normal.
        if (isStunning)
        {
            switch (type)
            {
                case DmgBlownType.normal:
                default:
                    return DmgReactionType.normalBlownWithStunning;
                case DmgBlownType.high:
                    return DmgReactionType.highBlownWithStunning;
                case DmgBlownType.row:
                    return DmgReactionType.lowBlownWithStunning;
            }
        }
        else
        {
            switch (type)
            {
                case DmgBlownType.normal:
                default:
                    return DmgReactionType.normalBlown;
                case DmgBlownType.high:
                    return DmgReactionType.highBlown;
                case DmgBlownType.row:
                    return DmgReactionType.lowBlown;
            }
        }
    }

    // HitClient から Masterに対して該当メソッドをCall
    // Master から Clientに対して該当メソッドでSync
    public virtual void AddReaction(short knockBackAmount, short knockBackTime, int stagger, int down, bool isReaction, bool rapidStun, DmgBlownType type, int randomNumber)
    {
        // Inputs are in thousandths: 1500 and 250 give a 1.5 unit push over 0.25 seconds.
        float knockBackDistance = (float)knockBackAmount / 1000;
        float knockBackDuration = (float)knockBackTime / 1000;

        //ふっとばしこの辺の値Sync
        if ( knockBackDistance != 0 && knockBackDuration > 0 )
        {
            // Non-boss enemies are only pushed on the master or offline, and not while another
            // tween is running on them; other characters are pushed on every client.
            if ( this is EnemyCharacter )
            {
                if (
                    !(this is BossCharacter) &&
                    (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient) &&
                    LeanTween.isTweening(actualTransform.gameObject) == false
                    )
                {
                    LeanTween.moveLocalX(actualTransform.gameObject, actualTransform.localPosition.x + knockBackDistance, knockBackDuration).setEase(LeanTweenType.easeOutQuad);
                }
            }
            else
            {
                LeanTween.moveLocalX(actualTransform.gameObject, actualTransform.localPosition.x + knockBackDistance, knockBackDuration).setEase(LeanTweenType.easeOutQuad);
            }
        }

        // Read and cleared before the early returns, so a hit on a dead, invincible or downed
        // character still restarts the two-second window.
        float timeSinceLastDamage = stunTimer;
        stunTimer = 0;

        // 死んだか無敵の場合リアクションは発生しない
        // 一応ダウン中は many_received_timer を更新しない
        if ( _isDead || isInvincible || _isDown )
        {
            return;
        }

        // スタンカウント追従
        if ( timeSinceLastDamage < 2 )
        {
            if ( StunCountUp() )
            {
                stunStatus.hitCount += rapidStun ? Stun.RapidStunIncrementalCount : Stun.NormalIncrementalCount;
            }
            else
            {
                return;
            }
        }
        else
        {
            stunStatus.hitCount = stunStatus.lotteryCount = 0;
        }

        // サーバサイド判定時間
        _stagger += stagger;
        _down    += down;

        if ( this._isSuperArmor || this._SkillRelatedInfo.is_super_armor ) {
            return;
        }

        // Always false unless a subclass overrides StunCheck.
        bool isStunning = StunCheck(randomNumber);

        // Down is checked first and needs isReaction. With down_def 100, _down 90 plus 15 gives
        // 105 and a blow. If ToDmgBlown refuses, the counters keep 105, so the next hit tries
        // again.
        if ( _BattleParam.down_def < _down && isReaction )
        {
            // 飛ばし
            if (!ToDmgBlown(type))
            {
                return;
            }
            _down = 0;
            _stagger = 0;

            // Frozen characters are blown back without stun even when the check passes.
            if (isFreezing == false && isStunning)
            {
                StunStatus.ApplyStun(this);
                CallSyncDmgReaction(ToDmgReactionType(type, true));
            }
            else
            {
                CallSyncDmgReaction(ToDmgReactionType(type, false));
            }
        }
        else if ( _BattleParam.stagger_def < _stagger )
        {
            // 微ダメ
            if (!ToDmgS())
            {
                return;
            }
            _stagger = 0;
            CallSyncDmgReaction(DmgReactionType.bendBack);
        }
    }

    /// <summary>
    /// Replays on receiving clients the reaction the master chose. Plain reactions clear stun,
    /// while the stunning variants apply it after the blow.
    /// </summary>
    public void SyncDmgReaction(DmgReactionType type)
    {
        switch (type)
        {
            case DmgReactionType.bendBack:
                {
                    ToDmgS();
                    RemoveBadStatus(BadStatusType.stun); // 仮
                }
                break;
            case DmgReactionType.normalBlown:
                {
                    ToDmgBlown(DmgBlownType.normal);
                    RemoveBadStatus(BadStatusType.stun); // 仮
                }
                break;
            case DmgReactionType.highBlown:
                {
                    ToDmgBlown(DmgBlownType.high);
                    RemoveBadStatus(BadStatusType.stun); // 仮
                }
                break;
            case DmgReactionType.lowBlown:
                {
                    ToDmgBlown(DmgBlownType.row);
                    RemoveBadStatus(BadStatusType.stun); // 仮
                }
                break;

            case DmgReactionType.normalBlownWithStunning:
                {
                    ToDmgBlown(DmgBlownType.normal);
                    StunStatus.ApplyStun(this); // 仮
                }
                break;
            case DmgReactionType.highBlownWithStunning:
                {
                    ToDmgBlown(DmgBlownType.high);
                    StunStatus.ApplyStun(this); // 仮
                }
                break;
            case DmgReactionType.lowBlownWithStunning:
                {
                    ToDmgBlown(DmgBlownType.row);
                    StunStatus.ApplyStun(this); // 仮
                }
                break;
        }
    }

    // サーバサイド判定でビハインド、スタン、ノックバックを喰らう
    // ここの判定は要精査
    public bool ToDmgS()
    {
        // Passes checkDmgS so light hits are also refused during DMG_S, jumps and death.
        if (!ValidateDmgEvent(checkDmgS: true))
        {
            return false;
        }

        ToDmgSPlaySound();
        _fsm.SendEvent((int)FsmEventId.TO_DMG_S);
        return true;
    }

    public virtual bool ToDmgBlown(DmgBlownType type)
    {
        if (!ValidateDmgEvent())
        {
            return false;
        }

        // Faces away from the last attacker: an attacker to the right gives _direction 1. Without
        // a recorded attacker the previous direction stays.
        if (_LastReceivedDamage.target != null)
        {
            if (_LastReceivedDamage.target.actualTransform.position.x > actualTransform.position.x)
            {
                _direction = 1;
            }
            else
            {
                _direction = -1;
            }
        }

        // Jump parameters are set before the event is sent, so the blown state can read them on
        // entry.
        SetDmgBlownTypeDefParams(type);

        ToDmgBlownPlaySound();

        _fsm.SendEvent((int)FsmEventId.TO_DMG_BLOWN);
        return true;
    }

    private bool ValidateDmgEvent(bool checkDmgS = false)
    {

        // Main FSM 取得
        if (_fsm == null || _fsm.enabledState == null)
        {
	        Debug.LogError("Main Fsm is not ready.");
	        return false;
        }

        // この辺は精査したほうがいいかも ＆ isDeadはスキル中にいくことがあるらしい
        if (!_isDead && isFreezing)
        {
	        return false; // フリーズ中は無効
        }

        // 現ステートチェック
        string stateStr = _fsm.enabledState.stateName;
        if ((stateStr.ToUpper().Contains("DMG") && stateStr.ToUpper().Contains("BLOWN")) // 吹っ飛び中はエリアタウン処理にくるので、ダメージ処理をしないようにする
        || (stateStr.ToUpper().Contains("SKILL") && !_isDead) // スキル中は処理しない ＆ skill中に力尽きてるのに、倒せるようにしました(Unite2018で変わったぽい)本当にそうかはわからないですが・・
        || (stateStr.ToUpper().Contains("CHANGEWEAPON"))) // add 2020/10/08
        {
            return false;
        }

        if (checkDmgS)
        {
            if (checkDmgS && stateStr.ToUpper().Contains("DMG_S")) // 最速反応中の場合処理しない
            {
                return false;
            }
            if (_isJump && !_isSkyEnemy) // ジャンプ中は処理しない
            {
                return false;
            }

            if (_isDead) // 諦めたら終わり場合は、微ダメージは受けないようにしてます
            {
                return false;
            }
        }
        

        return true;
    }

    public void SetDmgBlownTypeDefParams(DmgBlownType type)
    {
        // Unknown types keep height at 0, so the jump parameters from the previous blow stay
        // unchanged.
        float height = 0;
        Vector2 totalMove = Vector2.zero;

        switch (type)
        {
            case DmgBlownType.normal:
                height = 0.4f;
                totalMove = new Vector2(-3.4f, 2.4f);
                break;
            case DmgBlownType.high:
                height = 0.5f;
                totalMove = new Vector2(-2f, 4f);
                break;
            case DmgBlownType.row:
                height = 0.3f;
                totalMove = new Vector2(-3.5f, 1f);
                break;
        }

        if (height > 0)
        {
            // Passes height, then the vertical and horizontal move amounts, then 0.
            _BaseFsmEvents._JumpActionParam.SetParams(height, totalMove.y, totalMove.x, 0);
        }
    }

    protected virtual void ToDmgSPlaySound()
    {
    }

    protected virtual void ToDmgBlownPlaySound()
    {
    }

    public void CallSyncDmgReaction(DmgReactionType type)
    {
        // Only the master sends reactions. On other clients AddReaction still runs through
        // OnAddReactionSync but relies on the master's message.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("SyncDmgReaction", PhotonTargets.Others, (byte)type);
        }
    }

    public void CallOnSendEventToMaster(FsmEventId eventId)
    {
        // The event ID is converted with FsmEventIdMap.ToShortId before sending.
        photonView.RPC("OnSendEventToMaster", PhotonTargets.MasterClient, FsmEventIdMap.ToShortId(eventId));
    }

    /// <summary>
    /// スタンカウントを加算するかどうか
    /// </summary>
    private bool StunCountUp()
    {
        foreach ( var status in _BadStatusTypeList )
        {
            if ( status == BadStatusType.stun )
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
	/// スタン確率抽選。デフォルト実装では常に<c>false</c>を返す。
	/// </summary>
	/// <returns>抽選結果</returns>
	/// <param name="randomNumber">抽選に使う乱数</param>
    protected virtual bool StunCheck(int randomNumber)
    {
        return false;
    }

    public void CallOnDeadFlagSync(bool is_dead)
    {
        // Sends the flag to the other clients; this method does not change _isDead locally.
        photonView.RPC("OnDeadFlagSync", PhotonTargets.Others, is_dead);
    }
}
