/*
 * Turns one skill-effect record into effects on characters. The static factory picks a subclass by
 * damage type. Apply either runs the effect at once or, when the skill has conditions on the
 * caster's state, installs a per-frame UniRx watcher that applies when all conditions hold and
 * cancels when any stops holding. ApplyInternal routes by target type to the ApplyOwn,
 * ApplyToPlayer and ApplyToEnemy hooks that subclasses override, rolls a bad status for targets
 * other than the caster, records targets for later cancellation and raises OnAppliedAction. Buff
 * visuals are pooled objects tracked in two static tables shared by all instances, keyed by
 * character and effect name with a count, so one visual serves overlapping applications; a static
 * per-character list also blocks the same bad status for three seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

/// <summary>
/// Subclasses supply the effect through the Apply hooks and Init. One instance is built per
/// skill-effect record and bound to the BaseSkillFx that supplies the caster, the skill data and
/// the effect time.
/// </summary>
public abstract class BaseSkillDetail
{
    /// <summary>
    /// The factory sets this only after the constructor returns, so it is still null while the
    /// constructor and Init run. Every apply and condition path reads its id, target_type or
    /// abnormal fields.
    /// </summary>
    public MSkillEffect _SkillDetailData;
    /// <summary>
    /// Skill master data taken from the owning fx. Condition lookups pass _SkillDetailData.id to it
    /// to get the per-detail condition arrays, which are read index by index in parallel.
    /// </summary>
    protected MSkill _SkillData;

    //スキルを使ったキャラクター
    protected PlayerCharacter _Player;

    //スキルを使ったキャラクターが自分かどうか
    protected bool _isMine;

    /// <summary>
    /// The owning fx. It supplies effectTime, the initial sync target list and the attached-equip
    /// flag, runs the timer coroutine and owns the state watcher subscription.
    /// </summary>
    protected BaseSkillFx _SkillFx;

    //スキル効果が適用されたキャラクター
    public List<BattleCharacter> _TargetsInFxApply;

    //遅延発動スキルで発動条件を満たしているかチェックする、OnUpdateを使ったオブジェクトやそのタイマー
    private IDisposable _stateChecker;
    private Coroutine _stateCheckerTimer;
    /// <summary>
    /// Holds the target passed to the last Apply that took the deferred path. The watcher reads it
    /// on each true result, so a later Apply replaces the target of a watcher that is already
    /// running.
    /// </summary>
    private BodyCollGroup _stateCheckTarget;

    #region strage for every buff/debuff fx
    /// <summary>
    /// Per-character, per-name store of the live fx component, paired with a separate count table
    /// so overlapping applications share one visual. A pair must be prepared before Count, CountUp,
    /// CountDown or ResetCount; otherwise those methods log an error and return 0 or do nothing.
    /// </summary>
    protected class FxInfoSet<T>: Dictionary<BattleCharacter,Dictionary<string,T>> where T : class{
        private Dictionary<BattleCharacter,Dictionary<string,int>> _count = new Dictionary<BattleCharacter, Dictionary<string, int>>();
        
        /// <summary>
        /// Adds missing keys only, so calling it again for a pair that is already present keeps the
        /// stored fx and its count.
        /// </summary>
        public void Prepare(BattleCharacter chara, string fxName){
            if( !this.ContainsKey(chara) ) this.Add(chara, new Dictionary<string, T>());
            if( !this[chara].ContainsKey(fxName) ) this[chara].Add(fxName, null);
            if( !_count.ContainsKey(chara) ) _count.Add(chara, new Dictionary<string, int>());
            if( !_count[chara].ContainsKey(fxName) ) _count[chara].Add(fxName, 0);
        }
        
        public int Count(BattleCharacter chara, string fxName){
            if(!_count.ContainsKey(chara) || !_count[chara].ContainsKey(fxName)) {
                Debug.LogError("get count failed : chara : " + chara.name + " : fxname : " + fxName);
                return 0;
            }
            return _count[chara][fxName];
        }
        
        public void CountUp(BattleCharacter chara, string fxName){
            if(!_count.ContainsKey(chara) || !_count[chara].ContainsKey(fxName)) {
                Debug.LogError("count up failed : chara : " + chara.name + " : fxname : " + fxName);
                return;
            }
            _count[chara][fxName]++;
        }
        
        public void CountDown(BattleCharacter chara, string fxName){
            if(!_count.ContainsKey(chara) || !_count[chara].ContainsKey(fxName)) {
                Debug.LogError("count down failed : chara : " + chara.name + " : fxname : " + fxName);
                return;
            }
            _count[chara][fxName]--;
        }
        
        /// <summary>
        /// Runs when an fx ends or is stopped, so the next application starts from 0 and spawns a
        /// new visual.
        /// </summary>
        public void ResetCount(BattleCharacter chara, string fxName){
            if(!_count.ContainsKey(chara) || !_count[chara].ContainsKey(fxName)) {
                Debug.LogError("reset count failed : chara : " + chara.name + " : fxname : " + fxName);
                return;
            }
            _count[chara][fxName] = 0;
        }
        
        /// <summary>
        /// This is a two-key check; the inherited one-argument ContainsKey only looks at the
        /// character. The stop methods remove the name from the fx table but keep its count entry,
        /// so after a stop this returns false until Prepare runs again.
        /// </summary>
        public bool ContainsKey(BattleCharacter chara, string fxName){
            return ContainsKey(chara) && this[chara].ContainsKey(fxName);
        }
        
        /// <summary>
        /// Empties the count table along with the fx table, so no count is left without its fx
        /// entry.
        /// </summary>
        public void Clear(){
            _count.Clear();
            base.Clear();
        }
    }
    
    /// <summary>
    /// Names of the pooled effects this instance selected last. ApplyStatusUpFx and
    /// ApplyHpRecoveryFx overwrite them, and the start and stop methods and CancelEffect act on
    /// whatever names are current.
    /// </summary>
    protected string _startFxName = string.Empty;
    protected string _durationFxName = string.Empty;
    /// <summary>
    /// When false, fx are still started but the shared counts are not raised, so the application
    /// adds nothing that a later stop must balance.
    /// </summary>
    protected bool _fxListCountUpFlag = true;
    /// <summary>
    /// Static, so every skill detail of every caster shares one table. Two details that buff the
    /// same character with the same effect name reuse a single visual.
    /// </summary>
    protected static FxInfoSet<BaseStatusStartFx> _startFxList = new FxInfoSet<BaseStatusStartFx>();
    protected static FxInfoSet<BaseDurationStatusFx> _durationFxList = new FxInfoSet<BaseDurationStatusFx>();
    #endregion
    
    // interval for bad status actuate
    private static Dictionary<BattleCharacter, List<int>> _badStatusIntervalFlags = new Dictionary<BattleCharacter, List<int>>();

    /// <summary>
    /// スキル詳細が適用されたときに呼ばれる
    /// </summary>
    public event Action<BattleCharacter> OnAppliedAction;
    
    /// <summary>
    /// スキル効果の影響が停止された時に呼ばれる
    /// </summary>
    public event Action<BattleCharacter> OnCanceledAction;

    /// <summary>
    /// スキルの遅延発動条件を追加するプロパティ
    /// </summary>
    protected event Func<bool> extraStateConditions;

    /// <summary>
    /// True for blow and missile details and for any class derived from them.
    /// </summary>
    public bool IsAttackEffect
    {
        get { return this is BlowSkillDetail || this is MissileSkillDetail; }
    }

    /// <summary>
    /// Network view IDs from the owning fx. In ApplyInternal an empty list lets every candidate
    /// through; otherwise only characters whose photonView.viewID is listed are affected.
    /// </summary>
    public List<int> initSyncTargets
    {
        get { return _SkillFx._initSyncTargets; }
    }
    
    /// <summary>
    /// Copies the caster and skill data from the fx before calling Init. Init can therefore use
    /// _SkillFx, _SkillData, _Player and _isMine, but not _SkillDetailData.
    /// </summary>
    public BaseSkillDetail(BaseSkillFx skillFx)
    {
        _SkillFx = skillFx;
        _SkillData = skillFx._SkillData;
        _Player = skillFx._Player;
        _TargetsInFxApply = new List<BattleCharacter>();
        
        _isMine = _Player.isMe;
        Init();
    }

    /// <summary>
    /// スキル詳細が敵へ適用される場合、オーバーライドして使う
    /// </summary>
    /// <param name="enemyBody">EnemyBodyGroup</param>
    protected virtual void ApplyToEnemy(EnemyBodyGroup enemyBody)
    {
    }
    
    /// <summary>
    /// スキル詳細が自身へ適用される場合、オーバーライドして使う
    /// </summary>
    protected virtual void ApplyOwn()
    {
    }
    
    /// <summary>
    /// スキル詳細が味方へ適用される場合、オーバーライドして使う
    /// </summary>
    /// <param name="playerBody"></param>
    protected virtual void ApplyToPlayer(PlayerBodyGroup playerBody)
    {
    }

    /// <summary>
    /// スキル詳細を適用する、スキル詳細内でapplyを実装している場合、オーバーライドすること
    /// </summary>
    /// <param name="target">effect_typeがrangeのスキルが対象へ影響を及ぼすときにはここにBattleCharacterを渡す、
    /// effect_typeがselfのスキルが自身へ影響を及ぼすときはargをnullにすること</param>
    public void Apply(BodyCollGroup target = null)
    {
		// Caster-state conditions defer the apply to a per-frame watcher, which keeps the target
		// argument and passes it to ApplyInternal.
		if (HasPlayerStateCondition())
		{
			_stateCheckTarget = target;
			ApplyWithStateCheck();
		}
		else
			ApplyInternal(target);
    }

    /// <summary>
    /// スキルにキャラクターステータスの条件があるか調べる
    /// </summary>
    /// <returns></returns>
    public bool HasPlayerStateCondition()
    {
        // True only when at least one condition targets the caster and no condition type is none.
        // For example, types [bad_status, down] with targets [own, enemy] give true, while any
        // none entry sends the skill down the immediate path.
        SkillCharaStateConditionType[] conditions = _SkillData.GetCharaStateConditionTypes(_SkillDetailData.id);
        bool anyPlayerConditions = _SkillData.GetCharaStateConditionTargets(_SkillDetailData.id).ContainsTarget((int)SkillCharaStateConditionTarget.own);
        return anyPlayerConditions && !conditions.ContainsTarget(SkillCharaStateConditionType.none);
    }

    /// <summary>
    /// Dispatches on target_type. After the switch, OnAppliedAction is raised with the target's
    /// character, or with the caster when target is null, even when a sync filter below skipped
    /// every target.
    /// </summary>
    protected virtual void ApplyInternal(BodyCollGroup target = null)
    {
		switch ((SkillEffectTargetType)_SkillDetailData.target_type)
		{
			case SkillEffectTargetType.own:
				//自分自身への効果
				
				ApplyOwn();
				// Passes the caster, which ApplyBadStatus rejects as self, so an own-target skill
				// never inflicts its bad status.
				ApplyBadStatus(_Player);
				
				AddTargetToListForFx(_Player);
				
				break;
			case SkillEffectTargetType.friend_one:

			    // Requires a player body; a null or non-player target throws instead of applying.
			    var playerTarget = target as PlayerBodyGroup;
			    if (playerTarget == null)
			        throw new UnityException("arg is not PlayerBodyGroup.");

                var targetPlayer = playerTarget._Player;


                // Skips a target that is missing from a non-empty sync list; the break still
                // reaches RunAppliedActions.
                if (initSyncTargets.Count > 0 && !initSyncTargets.ContainsTarget(targetPlayer.photonView.viewID)) break;

                ApplyToPlayer(playerTarget);
                ApplyBadStatus(targetPlayer);
                
                AddTargetToListForFx(targetPlayer);
                
                break;
			case SkillEffectTargetType.friend_all:
                // With magnification_by_number_of_targets nothing is applied here: the loop is
                // skipped and only the applied event fires.
                if (_SkillDetailData.damage_depend_type != (int)DamageDependType.magnification_by_number_of_targets)
                {
                    // Iterates every entry of BattleCharacterList.players with no active-object
                    // check, unlike ApplicablePlayers.
                    var players = BattleCharacterList.players;
                    for (int i = 0; i < players.Count; i++)
                    {
                        var playerChara = players[i];
                        
                        if (initSyncTargets.Count > 0 && !initSyncTargets.ContainsTarget(playerChara.photonView.viewID)) continue;

                        ApplyToPlayer(playerChara.MainBodyGroup as PlayerBodyGroup);
                        ApplyBadStatus(playerChara);
                        
                        AddTargetToListForFx(playerChara);
                    }

                }

                break;
			case SkillEffectTargetType.enemy_one:

			    // Requires an enemy body; a null or non-enemy target throws instead of applying.
			    var enemyTarget = target as EnemyBodyGroup;
			    if (enemyTarget == null)
			        throw new UnityException("arg is not EnemyBodyGroup.");

                var enemy = enemyTarget._Enemy;

                if (initSyncTargets.Count > 0 && !initSyncTargets.ContainsTarget(enemy.photonView.viewID)) break;
                
				ApplyToEnemy(enemyTarget);
				ApplyBadStatus(enemy);
                
                AddTargetToListForFx(enemy);

				break;
			case SkillEffectTargetType.enemy_all:
                if (_SkillDetailData.damage_depend_type != (int)DamageDependType.magnification_by_number_of_targets)
                {
                    // Only active enemies are candidates for the all-enemy case.
                    var enemies = BattleCharacterList.activeEnemies;
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        var enemyChara = enemies[i];
                        if (initSyncTargets.Count > 0 && !initSyncTargets.ContainsTarget(enemyChara.photonView.viewID)) continue;

                        ApplyToEnemy(enemyChara.MainBodyGroup as EnemyBodyGroup);
                        ApplyBadStatus(enemyChara);
                        AddTargetToListForFx(enemyChara);
                    }

                }

				break;
			case SkillEffectTargetType.special_condition:
				// Targets here are chosen by ranking rather than by the target argument; see
				// ApplicablePlayers and ApplicableEnemies.
				ApplySpecialCondition();
				break;
		}
        
        // With a null target the event reports the caster, whichever target type ran.
        var targetChara = target != null ? target.BattleCharacter : _Player;
        RunAppliedActions(targetChara);
    }
    
    /// <summary>
    /// スキル効果を即座に適用する（遅延系のスキルは発動しない）
    /// </summary>
    /// <param name="target"></param>
    public virtual void ApplyDirectly(BodyCollGroup target)
    {
        // Skips the condition watcher, so caster state conditions are neither checked nor waited
        // for.
        ApplyInternal(target);
    }
    
    /// <summary>
    /// Virtual so subclasses can change or extend what happens after an apply; the base version
    /// only raises OnAppliedAction.
    /// </summary>
    protected virtual void RunAppliedActions(BattleCharacter chara)
    {
        if(OnAppliedAction != null)
            OnAppliedAction(chara);
    }

    /// <summary>
    /// Builds one predicate per caster-targeted condition, then polls them every frame. UniRx's
    /// ObserveEveryValueChanged pushes the first result and then each change, so the effect applies
    /// on each false-to-true edge and is cancelled on each true-to-false edge, not on every frame.
    /// </summary>
    private void ApplyWithStateCheck()
    {
        var conditions = _SkillData.GetCharaStateConditionTypes(_SkillDetailData.id);
        var targets = _SkillData.GetCharaStateConditionTargets(_SkillDetailData.id);
        var ps = _SkillData.GetCharaStateConditionParams(_SkillDetailData.id);
        // Has the same length as the condition arrays so the indexes line up. Entries for
        // non-caster conditions stay null and are skipped.
        var stateConditions = new Func<BaseSkillDetail,bool>[conditions.Length];
        for (int i = 0; i < conditions.Length; i++)
        {
            // Enemy-targeted conditions are left to CheckEnemyState.
            if(targets[i] != (int)SkillCharaStateConditionTarget.own) continue;
            var conditionType = conditions[i];
            // Declared inside the loop, so each lambda captures its own param rather than the
            // value from the last iteration.
            var param = ps[i];
            switch (conditionType)
            {
                case SkillCharaStateConditionType.bad_status:
                    // Each predicate takes the detail as its argument; the watcher passes this
                    // detail, so sd._Player is the caster.
                    stateConditions[i] = (sd) =>
                    {
                        var p = sd._Player; 
                        return p._BadStatusTypeList.ContainsTarget((BadStatusType)param);
                    };
                    break;
                    
                case SkillCharaStateConditionType.current_weapon:
                    stateConditions[i] = (sd) =>
                    {
                        var p = sd._Player;
                        // Compares param against whichever weapon slot is equipped now: the main
                        // slot when _isMainEquiped is true, otherwise the sub slot.
                        return p._PlayerEvents._isMainEquiped
                            ? p._MainEquipIntType == param
                            : p._SubEquipIntType == param;
                    };
                    break;
                    
                case SkillCharaStateConditionType.current_protector:
                    stateConditions[i] = (sd) =>
                    {
                        var p = sd._Player;
                        // Matches when either the head protector or the body protector has the
                        // given type.
                        return p._HeadEquipIntType == param || p._BodyEquipIntType == param;
                    };
                    break;
                    
                case SkillCharaStateConditionType.down:
                    stateConditions[i] = (sd) =>
                    {
                        var p = sd._Player;
                        return p._isDown;
                    };
                    break;
                    
                case SkillCharaStateConditionType.finish_attack:
                    stateConditions[i] = (sd) =>
                    {
                        var p = sd._Player;
                            // A param of 0 accepts any finishing attack. Otherwise
                            // AttackSequenceCount + 1 must equal param; for example, param 3
                            // matches only when AttackSequenceCount is 2.
                            return p._isFinishAttack && (param == 0 || p.AttackSequenceCount + 1 == param);
                    };
                    break;
                    
                case SkillCharaStateConditionType.skill_attack:
                    stateConditions[i] = (sd) =>
                    {
                        var p = sd._Player;
                        return p._isSkillAttack;
                    };
                    break;

                case SkillCharaStateConditionType.attached_equip_only:
                    stateConditions[i] = (sd) => 
                    {
                        var p = sd._Player;
                        // Null when the fx has no attached-equip setting, which fails the
                        // condition; otherwise the value must match the slot that is equipped now.
                        var scatter = sd._SkillFx._attachedEquipIsMain;
                        return scatter != null && scatter == p._PlayerEvents._isMainEquiped;
                    };
                    break;

                case SkillCharaStateConditionType.no_attacked:
                    stateConditions[i] = (sd) =>
                    {
                        var p = sd._Player;
                        // Compares the last received damage's time against the detail's
                        // run-condition parameter, not against param from the condition arrays.
                        return p._LastReceivedDamage.time > sd._SkillData.GetConditionParamByDetailId(sd._SkillDetailData.id);
                    };
                    break;

                case SkillCharaStateConditionType.attack_charging:
                    stateConditions[i] = sd =>
                    {
                        var p = sd._Player;
                        return p._PlayerEvents.isCharge;
                    };
                    break;

                case SkillCharaStateConditionType.charged_attack:
                    stateConditions[i] = sd =>
                    {
                        var p = sd._Player;
                        return p._PlayerEvents.betweenChargeAndAttackEnd;
                    };
                    break;

                default:
                    // Any other type on a caster-targeted condition throws, including none and
                    // enemy_breed.
                    throw new UnityException("uncheckable condition type.");

            }
        }
        
        // Drops any previous watcher, so repeated Apply calls never leave two watchers applying
        // the same effect.
        DisposeStateChecker();
        
        // The selector runs once per frame with this detail as d. It returns true only when every
        // caster predicate and every extra condition holds.
        _stateChecker = ObserveExtensions.ObserveEveryValueChanged(this, (d) =>
        {
            for (int i = 0; i < stateConditions.Length; i++)
            {
                if (targets[i] != (int) SkillCharaStateConditionTarget.own) continue;
                
                if (stateConditions[i] != null && !stateConditions[i](d))
                {
                    return false;
                }
            }
            
            // Evaluated only after every caster predicate has passed.
            return CheckExtraStateCondition();
        })
        .Subscribe(flag =>
        {
            if (flag)
            {
                // Applies with the target saved by Apply, so a later Apply that changes
                // _stateCheckTarget affects the next true edge.
                ApplyInternal(_stateCheckTarget);
            }
            else
            {
                // Also runs when the first result is false; with an empty target list this does
                // nothing.
                CancelEffectAllInternal();
            }
        })
        .AddTo(_SkillFx);
        
        // effect_type == every の場合でスキルの効果時間が過ぎても有効な遅延発動条件が
        // 設定されたままにならないように、スキルの効果時間でタイマーをセットし、
        // タイマーが効果時間を過ぎた場合には遅延発動条件を無効化する
        
        if (_SkillData.effect_type == (int) SkillEffectType.every)
        {
            // Stops a pending timer, so only the newest effect-time countdown can dispose the
            // watcher.
            if (_stateCheckerTimer != null)
            {
                _SkillFx.StopCoroutine(_stateCheckerTimer);
            }
            
            // Passes DisposeStateChecker as the callback, so when the timer fires the watcher
            // stops but effects already applied are not cancelled here.
            _stateCheckerTimer = 
                _SkillFx.WaitThenCallbackRoutine(_SkillFx.effectTime, DisposeStateChecker);
        }
    }

    /// <summary>
    /// Calls each handler separately, because invoking a multicast Func directly returns only the
    /// last handler's result. The first false ends the check, and with no handlers the result is
    /// true.
    /// </summary>
    protected bool CheckExtraStateCondition()
    {
        if (extraStateConditions != null)
        {
            foreach (var e in extraStateConditions.GetInvocationList())
            {
                if (!(bool) e.DynamicInvoke())
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Evaluates the enemy-side conditions. A null enemy fails, and a skill with no enemy-targeted
    /// condition passes every enemy.
    /// </summary>
    protected bool CheckEnemyState(EnemyCharacter enemy)
    {
        if (enemy == null) return false;

        var targets = _SkillData.GetCharaStateConditionTargets(_SkillDetailData.id);
        bool anyTargetConditions = targets.ContainsTarget((int)SkillCharaStateConditionTarget.enemy);
        if (!anyTargetConditions)
            return true;

        var conditions = _SkillData.GetCharaStateConditionTypes(_SkillDetailData.id);
        var ps = _SkillData.GetCharaStateConditionParams(_SkillDetailData.id);
        // Entries default to false, so an enemy-targeted condition whose type has no case below
        // fails the whole check.
        var conditionResults = new bool[conditions.Length];
        for (int i = 0; i < conditions.Length; i++ )
        {
            if (targets[i] != (int)SkillCharaStateConditionTarget.enemy)
                continue;

            var conditionType = conditions[i];
            var param = ps[i];
            switch (conditionType)
            {
                case SkillCharaStateConditionType.none:
                    conditionResults[i] = true;
                    break;

                case SkillCharaStateConditionType.bad_status:
                    conditionResults[i] = enemy._BadStatusTypeList.ContainsTarget((BadStatusType)param);
                    break;

                case SkillCharaStateConditionType.down:
                    conditionResults[i] = enemy._isDown;
                    break;

                case SkillCharaStateConditionType.enemy_breed:
                    conditionResults[i] = enemy._EnemyBreed == param;
                    break;
            }
        }

        // Every enemy-targeted result must be true; for example, bad_status true and down false
        // returns false.
        for (int i = 0; i < conditionResults.Length; i++)
        {
            if (targets[i] != (int)SkillCharaStateConditionTarget.enemy)
                continue;

            if (!conditionResults[i])
                return false;
        }

        return true;
    }

    /// <summary>
    /// Records the character so that CancelEffectAll can undo the effect on it later; a character
    /// already in the list is not added twice.
    /// </summary>
    private void AddTargetToListForFx(BattleCharacter target)
    {
        //エフェクトを消すために必要なので
        if(_TargetsInFxApply.ContainsTarget(target)) return;
        
        SkillRunConditionType runCond = _SkillData.GetConditionTypeByDetailId(_SkillDetailData.id);
        // Only range-type run conditions or effect_type every are recorded. Other effects are
        // applied without being recorded, so cancellation does not reach them.
        if (BaseSkillFx.RangeConds.ContainsTarget(runCond) || _SkillData.effect_type == (int) SkillEffectType.every)
        {
            _TargetsInFxApply.Add(target);
        }
    }

    /// <summary>
    /// Applies to the ranked players, enemies or both. Unlike the regular target types, this path
    /// neither checks initSyncTargets nor records targets for cancellation.
    /// </summary>
    private void ApplySpecialCondition()
    {
        switch (_SkillDetailData.special_target_type)
        {
			case (int)SkillSpecialTargetType.player:
                var ps = ApplicablePlayers();
                foreach (var p in ps)
                {
                    ApplyToPlayer(p);
                    ApplyBadStatus(p._Player);
                }
				break;
			case (int)SkillSpecialTargetType.enemy:
                var es = ApplicableEnemies();
                foreach (var e in es)
                {
                    ApplyToEnemy(e);
                    ApplyBadStatus(e._Enemy);
                }
				break;
			case (int)SkillSpecialTargetType.player_enemy:
                var ps2 = ApplicablePlayers();
                foreach (var p in ps2)
                {
                    ApplyToPlayer(p);
                    ApplyBadStatus(p._Player);
                }

			    var es2 = ApplicableEnemies();
                foreach (var e in es2)
                {
                    ApplyToEnemy(e);
                    ApplyBadStatus(e._Enemy);
                }

                break;
		}
    }

    /// <summary>
    /// Ranks active players by the configured battle parameter: small uses OrderByNum and large
    /// uses OrderByNumDescending, then the first special_condition_targets entries are kept, with 0
    /// meaning no limit. With an unknown parameter type, sortKey stays null and the list order is
    /// kept; with a scale other than small or large, the result is null.
    /// </summary>
    private List<PlayerBodyGroup> ApplicablePlayers()
    {
        List<PlayerBodyGroup> applyGroups = null;

        var scale = _SkillDetailData.special_condition_scale;
        var targetCount = _SkillDetailData.special_condition_targets;
        // Typed as returning object, so every parameter kind fits one delegate.
        Func<PlayerCharacter, object> sortKey = null;
        switch (_SkillDetailData.special_condition_param)
        {
            case (int)SpecialConditionParameterType.hp:
                sortKey = (p) => p._BattleParam.hp;
                break;
            case (int)SpecialConditionParameterType.atk:
                sortKey = (p) => p._BattleParam.atk;
                break;
            case (int)SpecialConditionParameterType.def:
                sortKey = (p) => p._BattleParam.def;
                break;
            case (int)SpecialConditionParameterType.spl_atk:
                sortKey = (p) => p._BattleParam.spell_atk;
                break;
            case (int)SpecialConditionParameterType.spl_def:
                sortKey = (p) => p._BattleParam.spell_def;
                break;
            case (int)SpecialConditionParameterType.spl_atk_def:
                // The combined parameter type ranks by SumPhyMagParams.
                sortKey = (p) => p._BattleParam.SumPhyMagParams();
                break;
        }

        if (scale == (int)SpecialConditionScaleType.small)
        {
            var candidates = from p in BattleCharacterList.players
                       where p.gameObject.activeSelf
                       select p;
            
            if (sortKey != null)
                candidates = candidates.OrderByNum(sortKey);
            if (targetCount != 0)
                candidates = candidates.Take(targetCount);
            
            // OrderByNum and Take return new sequences, which are assigned back to candidates.
            applyGroups = (from p in candidates select p._MainBodyGroup).ToList();
        }
        else if (scale == (int)SpecialConditionScaleType.large)
        {
            var candidates = from p in BattleCharacterList.players
                       where p.gameObject.activeSelf
                       select p;

            if (sortKey != null)
                candidates = candidates.OrderByNumDescending(sortKey);
            if (targetCount != 0)
                candidates = candidates.Take(targetCount);

            applyGroups = (from p in candidates select p._MainBodyGroup).ToList();
        }

        return applyGroups;
    }

    /// <summary>
    /// Uses the same ranking as ApplicablePlayers, but over BattleCharacterList.activeEnemies with
    /// no extra active check.
    /// </summary>
    private List<EnemyBodyGroup> ApplicableEnemies()
    {
        List<EnemyBodyGroup> applyGroups = null;

        var scale = _SkillDetailData.special_condition_scale;
        var targetCount = _SkillDetailData.special_condition_targets;
        Func<EnemyCharacter, object> sortKey = null;
        switch (_SkillDetailData.special_condition_param)
        {
            case (int)SpecialConditionParameterType.hp:
                sortKey = (p) => p._BattleParam.hp;
                break;
            case (int)SpecialConditionParameterType.atk:
                sortKey = (p) => p._BattleParam.atk;
                break;
            case (int)SpecialConditionParameterType.def:
                sortKey = (p) => p._BattleParam.def;
                break;
            case (int)SpecialConditionParameterType.spl_atk:
                sortKey = (p) => p._BattleParam.spell_atk;
                break;
            case (int)SpecialConditionParameterType.spl_def:
                sortKey = (p) => p._BattleParam.spell_def;
                break;
            case (int)SpecialConditionParameterType.spl_atk_def:
                sortKey = (p) => p._BattleParam.SumPhyMagParams();
                break;
        }

        if (scale == (int)SpecialConditionScaleType.small)
        {
            // Uses BattleCharacterList.activeEnemies directly, sorted and limited as for players.
            var candidates = BattleCharacterList.activeEnemies.AsEnumerable();

            if (sortKey != null)
                candidates = candidates.OrderByNum(sortKey);
            if (targetCount != 0)
                candidates = candidates.Take(targetCount);

            applyGroups = (from t in candidates select t._MainBodyGroup).ToList();
        }
        else if (scale == (int)SpecialConditionScaleType.large)
        {
            var candidates = BattleCharacterList.activeEnemies.AsEnumerable();

            if (sortKey != null)
                candidates = candidates.OrderByNumDescending(sortKey);
            if (targetCount != 0)
                candidates = candidates.Take(targetCount);

            applyGroups = (from t in candidates select t._MainBodyGroup).ToList();
        }

        return applyGroups;
    }
    
    /// <summary>
    /// Cancels all recorded targets first, then stops the watcher so that it cannot reapply on a
    /// later true edge.
    /// </summary>
    public virtual void CancelEffectAll()
    {
        CancelEffectAllInternal();
        DisposeStateChecker();
    }

    /// <summary>
    /// The field is cleared after disposing, so a second call, or the effect-time timer finding it
    /// already null, does nothing.
    /// </summary>
    public void DisposeStateChecker()
    {
        if (_stateChecker != null)
        {
            _stateChecker.Dispose();
            _stateChecker = null;
        }
    }
    
    private void CancelEffectAllInternal()
    {
        // Iterates over a copy, because CancelEffect removes from _TargetsInFxApply and changing a
        // List during foreach throws.
        foreach (var t in _TargetsInFxApply.ToArray())
        {
            // Skips null entries, which includes destroyed characters.
            if (t != null)
                CancelEffect(t);
        }
    }
    
    /// <summary>
    /// Stops this instance's current start and duration fx on the target through the counted stop,
    /// so a visual shared with another application stays until its count reaches 0.
    /// OnCanceledAction fires only for targets that were recorded.
    /// </summary>
    public virtual void CancelEffect(BattleCharacter target)
    {
        if (_startFxList.ContainsKey(target))
        {
            StopStatusUpStartFx(target);
        }
        
        if (_durationFxList.ContainsKey(target))
        {
            StopStatusUpDurationFx(target);
        }
        
        if (_TargetsInFxApply.ContainsTarget(target))
        {
            _TargetsInFxApply.Remove(target);
            
            if(OnCanceledAction != null)
                OnCanceledAction(target);
        }
    }

    /// <summary>
    /// Stops every duration fx across all characters, then empties the shared fx and interval
    /// tables. The values are collected first because StopFx callbacks may change the dictionaries.
    /// A prepared slot whose fx was never started holds null.
    /// </summary>
    public static void RemoveAllDurationFx()
    {
        var removeFxs = new List<BaseDurationStatusFx>();

        foreach (var p in _durationFxList)
        {
            foreach (var d in p.Value)
            {
                removeFxs.Add(d.Value);
            }
        }

        for (int i = 0; i < removeFxs.Count; i++)
        {
            removeFxs[i].StopFx();
        }

        _startFxList.Clear();
        _durationFxList.Clear();
        // Pending delayed unsets then find no flag and do nothing, because
        // UnsetBadStatusIntervalFlag checks before it removes.
        _badStatusIntervalFlags.Clear();
    }

    /// <summary>
    /// Constructs the subclass that matches damage_type and only then assigns data, so the subclass
    /// constructor and its Init run before _SkillDetailData is set. An unknown type throws.
    /// </summary>
    public static BaseSkillDetail factory(BaseSkillFx skillFx, MSkillEffect data)
    {
        BaseSkillDetail detail = null;

        // スキル詳細タイプから、コンストラクタを返す関数を生成
        switch ((SkillDetailType) data.damage_type)
        {
            case SkillDetailType.Blow:
                detail = new BlowSkillDetail(skillFx);
                break;
            case SkillDetailType.Missile:
                detail = new MissileSkillDetail(skillFx);
                break;
            case SkillDetailType.HpRecovery:
                detail = new HpRecoverySkillDetail(skillFx);
                break;
            case SkillDetailType.Parameter:
                detail = new ParameterSkillDetail(skillFx);
                break;
            case SkillDetailType.FixedValue:
                detail = new ElementValueSkillDetail(skillFx);
                break;
            case SkillDetailType.ComboUp:
                detail = new ComboUpSkillDetail(skillFx);
                break;
            case SkillDetailType.PhyDefToPhyAtk:
                detail = new PhyDefToPhyAtkSkillDetail(skillFx);
                break;
            case SkillDetailType.MagDefToMagAtk:
                detail = new MagDefToMagAtkSkillDetail(skillFx);
                break;
            case SkillDetailType.Invincible:
                detail = new InvincibleSkillDetail(skillFx);
                break;
            case SkillDetailType.IterativeParameter:
                detail = new IterativeParameterSkillDetail(skillFx);
                break;
            case SkillDetailType.CounterAttack:
                detail = new CounterAttackSkillDetail(skillFx);
                break;
            case SkillDetailType.DrainHp:
                detail = new DrainHpSkillDetail(skillFx);
                break;
            case SkillDetailType.CriticalUp:
                detail = new CriticalUpSkillDetail(skillFx);
                break;
            case SkillDetailType.CoolTimeShortening:
				detail = new CoolTimeShorteningSkillDetail(skillFx);
                break;
            case SkillDetailType.DownAtkValue:
				detail = new DownAtkValueSkillDetail(skillFx);
                break;
            case SkillDetailType.ReactionValue:
				detail = new ReactionValueSkillDetail(skillFx);
                break;
            case SkillDetailType.SuperArmor:
				detail = new SuperArmorSkillDetail(skillFx);
                break;
            case SkillDetailType.DrainFromReceivedDamage:
                detail = new DrainFromReceivedDamageSkillDetail(skillFx);
                break;
            case SkillDetailType.Endure:
                detail = new EndureSkillDetail(skillFx);
                break;
            case SkillDetailType.Regeneration:
                detail = new RegenerationSkillDetail(skillFx);
                break;
            case SkillDetailType.AvoidUp:
                detail = new AvoidUpSkillDetail(skillFx);
                break;
            case SkillDetailType.AttackDamage:
                detail = new AttackDamageSkillDetail(skillFx);
                break;
            case SkillDetailType.FinishAttackDamage:
                detail = new FinishAttackDamageSkillDetail(skillFx);
                break;
            case SkillDetailType.BadStatusAtkRatio:
                detail = new BadStatusAtkRatioSkillDetail(skillFx);
                break;
            case SkillDetailType.BadStatusAtkTime:
                detail = new BadStatusAtkTimeSkillDetail(skillFx);
                break;
            case SkillDetailType.DodgeInvincibleTime:
                detail = new DodgeInvincibleTimeSkillDetail(skillFx);
                break;
            case SkillDetailType.DrainFromAttackedDamage:
                detail = new DrainFromAttackedDamageSkillDetail(skillFx);
                break;
            case SkillDetailType.BadStatusEnchant:
                detail = new BadStatusEnchantSkillDetail(skillFx);
                break;
            case SkillDetailType.BadStatusDefRatio:
                detail = new BadStatusDefRatioSkillDetail(skillFx);
                break;
            case SkillDetailType.BadStatusDefTime:
                detail = new BadStatusDefTimeSkillDetail(skillFx);
                break;
            case SkillDetailType.AttachedEquipAttackDamage:
                detail = new AttachedEquipAttackDamageSkillDetail(skillFx);
                break;
            case SkillDetailType.AttackAreaRatio:
                detail = new AttackAreaRatioSkillDetail(skillFx);
                break;
            case SkillDetailType.MoveSpeed:
                detail = new MoveSpeedSkillDetail(skillFx);
                break;
            case SkillDetailType.DownDefValue:
                detail = new DownDefValueSkillDetail(skillFx);
                break;
        }

        if (detail == null)
        {
            throw new UnityException("unknown damage_type(SkillDetailType).");
        }

        detail._SkillDetailData = data;
        
        return detail;
    }
    
    //状態異常
    //状態異常適用処理
    protected void ApplyBadStatus(BattleCharacter targetChara)
    {
        // 状態異常データが無しならreturn
        if (_SkillDetailData.abnormal_id == 0)
            return;

        // 自身への適用ならreturn
        if (_Player == targetChara)
            return;
        
        // 間隔用フラグの検査
        if (AppliedBadStatusInInterval(targetChara, _SkillDetailData.abnormal_id))
            return;

        // 抽選
        float rand = UnityEngine.Random.Range(0f, 100f);
        // The attack and defence modifiers are looked up by the bad status type of this detail's
        // abnormal record.
        BadStatusType badType = (BadStatusType) _SkillDetailData.GetBadStatus().type;
        
        float atkRate = _Player._BattleParam.badstatus_ratio.GetAtkRate(badType);
        float defRate = targetChara._BattleParam.badstatus_ratio.GetDefRate(badType);
        // Rolls 0 to 100 against the skill's rate plus the caster's attack rate minus the target's
        // defence rate. With abnomal_rate 30, atkRate 10 and defRate 5 the threshold is 35, so a
        // roll of 40 returns and a roll of 20 applies.
        if (_SkillDetailData.abnomal_rate + (atkRate - defRate) < rand)
            return;

        // 状態異常のパラメータを設定
        var pAtkTime = _Player._BattleParam.badstatus_ratio.GetAtkTime(badType);
        var tDefTime = targetChara._BattleParam.badstatus_ratio.GetDefTime(badType);
        // The duration is the caster's attack time minus the target's defence time; for example, 5
        // - 2 gives 3.
        var timer = pAtkTime - tDefTime;
        
        // 状態異常セット
        BaseBadStatus.factory(targetChara, _SkillDetailData.abnormal_id, timer);

        //サーバーに付与の同期をしてもらう
        targetChara.CallOnBadStatusApplySync(_SkillDetailData.abnormal_id, timer);

        // 間隔用フラグを設定
        SetBadStatusIntervalFlag(targetChara, _SkillDetailData.abnormal_id);
		// Blocks the same abnormal id on this character for 3 seconds for every detail, since the
		// flag table is static. The callback reads the abnormal id again when it fires.
		LeanTween.delayedCall(3.0f, ()=> UnsetBadStatusIntervalFlag(targetChara, _SkillDetailData.abnormal_id));
    }

    /// <summary>
    /// キャラクターに対し、間隔用フラグが立っているかを調べる
    /// </summary>
    /// <param name="chara"></param>
    /// <param name="badStatusId"></param>
    /// <returns></returns>
    private bool AppliedBadStatusInInterval(BattleCharacter chara, int badStatusId)
    {
        // Scans every entry for the character key and returns true when that character's list
        // holds the id.
        return _badStatusIntervalFlags.Any(p => p.Key == chara && p.Value.Any(id => id == badStatusId));
    }

    /// <summary>
    /// キャラクターに対し、間隔用フラグを立てる
    /// </summary>
    /// <param name="chara"></param>
    /// <param name="badStatusId"></param>
    private void SetBadStatusIntervalFlag(BattleCharacter chara, int badStatusId)
    {
        // まだフラグが存在しないキャラクターだった場合は、キーを新規に作る
        if (!_badStatusIntervalFlags.ContainsKey(chara))
        {
            // Created on first use for each character and kept until RemoveAllDurationFx clears
            // the table.
            _badStatusIntervalFlags.Add(chara, new List<int>());
        }
        
        // Called only after the interval check has failed, so the id is not already in the list.
        _badStatusIntervalFlags[chara].Add(badStatusId);
    }

    /// <summary>
    /// キャラクターに対し、間隔用フラグを消す
    /// </summary>
    /// <param name="chara"></param>
    /// <param name="badStatusId"></param>
    private void UnsetBadStatusIntervalFlag(BattleCharacter chara, int badStatusId)
    {
        // A null character is skipped; Unity reports a destroyed character as null in this
        // comparison.
        if (chara != null && AppliedBadStatusInInterval(chara, badStatusId))
        {
            _badStatusIntervalFlags[chara].Remove(badStatusId);
        }
    }
    
    
    //fxの表示
    public void ApplyStatusUpFx(BattleCharacter chara, BattleParameterType type, float ratio)
    {
        // Full-time conditions show no status fx at all.
        if(_SkillFx.IsFullTimeCondition(_SkillDetailData.id)) return;

        // A ratio of zero counts as down.
        bool up = ratio > 0;

        //パラメータの種類に合わせたfxの用意
        switch (type)
        {
			case BattleParameterType.PhyAtk:
			case BattleParameterType.PhyDef:
			case BattleParameterType.PhyAtkDef:
                _startFxName = "start_attack_" + (up?"up":"down");
                _durationFxName = "during_attack_" + (up?"up":"down");
				break;
			case BattleParameterType.MagAtk:
			case BattleParameterType.MagDef:
			case BattleParameterType.MagAtkDef:
                _startFxName = "start_magic_" + (up?"up":"down");
                _durationFxName = "during_magic_" + (up?"up":"down");
				break;
			case BattleParameterType.PhyMagAtkDef:
                _startFxName = "start_all_" + (up?"up":"down");
                _durationFxName = "during_all_" + (up?"up":"down");
				break;
		}
        
        // Preparing before any count call avoids the logged errors, and an existing entry keeps
        // its fx and its count.
        _startFxList.Prepare(chara, _startFxName);
        
        // Only passive skills start the start fx from here.
        if (_SkillData.active_flag == (int)SkillActiveType.passive)
        {
            StartStatusUpStartFx(chara);
        }

        _durationFxList.Prepare(chara, _durationFxName);
        
        // Spawns the duration visual only for the first application on this character and name;
        // later applications only raise the count. For example, with two overlapping attack-up
        // buffs the first sees 0, spawns and sets the count to 1; the second sees 1 and sets it to
        // 2; the visual stops when stops bring the count back to 0.
        if (_durationFxList.Count(chara, _durationFxName) <= 0)
        {
            StartStatusUpDurationFx(chara);
        }

        if (_fxListCountUpFlag)
            _durationFxList.CountUp(chara, _durationFxName);
    }

    /// <summary>
    /// Returns unless the pair was prepared. It spawns the pooled start effect only when the count
    /// is 0, and counts each call while _fxListCountUpFlag is set.
    /// </summary>
    public void StartStatusUpStartFx(BattleCharacter chara)
    {
        if (!_startFxList.ContainsKey(chara, _startFxName)) return;

        if (_startFxList.Count(chara, _startFxName) <= 0) {
            var startfxPool = GameObjectPool.GetPool(_startFxName);
            var startfxObj = startfxPool.GetInstance(Vector3.zero);
            startfxObj.ResetTransform(chara.gameObject, false);

            var cfxto = startfxObj.GetComponent<BaseStatusStartFx>();
            // When the effect ends on its own, it goes back to the pool and the count resets to 0,
            // so the next call spawns a fresh one.
            cfxto._EndEvent += () =>
            {
                // Re-fetches the pool by name if the captured pool is null.
                var p = startfxPool == null ? GameObjectPool.GetPool(_startFxName) : startfxPool;
                p.ReleaseInstance(startfxObj);
                
                _startFxList.ResetCount(chara, _startFxName);
            };

            _startFxList[chara][_startFxName] = cfxto;
        }

        if (_fxListCountUpFlag)
            _startFxList.CountUp(chara, _startFxName);
    }

    /// <summary>
    /// Always spawns, so callers check the count first. The character must already have an entry
    /// from Prepare, because the outer indexer throws for an unknown key. The fx runs for the
    /// owning fx's effectTime.
    /// </summary>
    protected void StartStatusUpDurationFx(BattleCharacter chara)
    {
        var durationfxPool = GameObjectPool.GetPool(_durationFxName);
        var durationfxObj = durationfxPool.GetInstance(Vector3.zero);
        durationfxObj.ResetTransform(chara.gameObject, false);

        var durationFxt = durationfxObj.GetComponent<BaseDurationStatusFx>();
        durationFxt.StartFx(chara, _SkillFx.effectTime);
        // Releases the object to the pool when it ends but, unlike the start fx, leaves the count
        // unchanged.
        durationFxt._EndEvent += () =>
        {
            if(durationfxObj != null) {
                var p = durationfxPool == null ? GameObjectPool.GetPool(_durationFxName) : durationfxPool;
                p.ReleaseInstance(durationfxObj);
            } else {
                Debug.LogError("durationfx_obj is null.");
            }
        };

        _durationFxList[chara][_durationFxName] = durationFxt;
    }

    /// <summary>
    /// The start fx here is one-shot and is not recorded in _startFxList, so nothing counts or
    /// stops it; it only returns to the pool when it ends. This overwrites _startFxName, which
    /// later stops by this instance then use.
    /// </summary>
    public void ApplyHpRecoveryFx(BattleCharacter chara, bool runDurationFx = false)
    {
        _startFxName = "start_cure_hp";

        var startfxPool = GameObjectPool.GetPool(_startFxName);
        var startfxObj = startfxPool.GetInstance(Vector3.zero);
        startfxObj.ResetTransform(chara.gameObject, false);

        var cfxto = startfxObj.GetComponent<BaseStatusStartFx>();
        cfxto._EndEvent += () =>
        {
            var p = startfxPool == null ? GameObjectPool.GetPool(_startFxName) : startfxPool;
            p.ReleaseInstance(startfxObj);
        };

        if (!runDurationFx) return;

        _durationFxName = "during_cure_hp";

        _durationFxList.Prepare(chara, _durationFxName);
        
        // Uses the same count-based sharing as ApplyStatusUpFx for the cure-over-time visual.
        if (_durationFxList.Count(chara, _durationFxName) <= 0)
        {
            var durationfxPool = GameObjectPool.GetPool(_durationFxName);
            var durationfxObj = durationfxPool.GetInstance(Vector3.zero);
            durationfxObj.ResetTransform(chara.gameObject, false);

            var durationFxt = durationfxObj.GetComponent<BaseDurationStatusFx>();
            durationFxt.StartFx(chara, _SkillFx.effectTime);
            durationFxt._EndEvent += () =>
            {
                if(durationfxObj != null) {
                    var p = durationfxPool == null ? GameObjectPool.GetPool(_durationFxName) : durationfxPool;
                    p.ReleaseInstance(durationfxObj);
                } else {
                    Debug.LogError("durationfx_obj is null.");
                }
            };

            _durationFxList[chara][_durationFxName] = durationFxt;
        }

        if (_fxListCountUpFlag)
            _durationFxList.CountUp(chara, _durationFxName);
    }

    /// <summary>
    /// Decrements first, then stops only when the count reaches 0 or the stop is forced; for
    /// example, a count of 2 becomes 1 and the visual keeps running. The entry is removed and its
    /// count reset, so later calls return early until Prepare runs again.
    /// </summary>
    public void StopStatusUpStartFx(BattleCharacter chara, bool byforce = false)
    {
        if (!_startFxList.ContainsKey(chara, _startFxName)) return;
        _startFxList.CountDown(chara, _startFxName);
        if (_startFxList.Count(chara, _startFxName) <= 0 || byforce)
        {
            var fx = _startFxList[chara][_startFxName];
            // Null when the slot was prepared but never started.
            if (fx != null) fx.StopFx();
            
            _startFxList[chara].Remove(_startFxName);
            _startFxList.ResetCount(chara, _startFxName);
        }
    }

    /// <summary>
    /// Applies the same counted stop to the duration fx. A null slot is logged, because a prepared
    /// duration entry is expected to hold its started fx.
    /// </summary>
    public void StopStatusUpDurationFx(BattleCharacter chara, bool byforce = false)
    {
        if (!_durationFxList.ContainsKey(chara, _durationFxName)) return;
        _durationFxList.CountDown(chara, _durationFxName);
        if (_durationFxList.Count(chara, _durationFxName) <= 0 || byforce)
        {
            var fx = _durationFxList[chara][_durationFxName];
            if (fx != null) fx.StopFx();
            else
            {
                Debug.LogError("durationFx is null on stop fx. : chara : " + chara + " : _durationFxName : " + _durationFxName);
            }
            _durationFxList[chara].Remove(_durationFxName);
            _durationFxList.ResetCount(chara, _durationFxName);
        }
    }

    /// <summary>
    /// Called from the base constructor after the caster and skill data are set, but before the
    /// factory assigns _SkillDetailData.
    /// </summary>
    public abstract void Init();
}
