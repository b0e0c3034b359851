/*
 * Switches a monster between a hidden mode and a surfaced mode, choosing each change from hit
 * counts, random rolls and timers and sending the chosen event to its state machine. On the master
 * client, OnHitReceived counts hits and decides whether to hide, start the ATK2 attack or surface.
 * Update starts that attack on its own once enough unhindered surfaced time has passed. Warp
 * patterns are reserved in a class-wide list, where a pattern is handed out only while its slot is
 * free; a pattern is released on disable or reset. AllFlagReset, run when a blow-back starts,
 * returns the monster to the surfaced state with no pattern reserved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BehaviourMachine;

/// <summary>
/// メタルマンドラゴラのギミックイベント
/// </summary>
public class MetalMandoragoraEvents : MonsterEvents
{
    /// <summary>
    /// 隠れ移動モードかどうか
    /// </summary>
    public bool HideMode;

    /// <summary>
    /// 隠れ移動遷移確率
    /// </summary>
    [Serializable]
    public struct HitReceiveStatus
    {
        /// <summary>
        /// hitMin is the hit count at which OnHitReceived starts to consider the change. Below
        /// hitMax a roll gates it, and from hitMax on the roll is skipped. applyRate is that roll's
        /// pass mark in percent.
        /// </summary>
        public int hitMin;
        public int hitMax;
        public int applyRate;
    }
    /// <summary>
    /// When set, Awake limits the body to ground-only attack targeting from the start.
    /// </summary>
    public bool Set_Hidden_Start = true;
    /// <summary>
    /// 隠れ移動開始する条件
    /// </summary>
    public HitReceiveStatus hideHit;
    /// <summary>
    /// Hits counted on the master client since the last transition or reset. It gates both branches
    /// of OnHitReceived and the choice in IfJumpUpAttack.
    /// </summary>
    private int hitCount;
    /// <summary>
    /// While true, hits still run the checks in OnHitReceived but no longer raise hitCount.
    /// </summary>
    private bool stopHitCount;

    public HitReceiveStatus jumpUpDownHit;

    /// <summary>
    /// Percent chance, against a roll of 0 to 99, that IfJumpUpAttack sends the hidden-mode event.
    /// </summary>
    public int show_attack_rate;
    public WarpSet[] warpSet;
    /// <summary>
    /// One flag per warp pattern, shared by every instance of this class, true while some instance
    /// holds that pattern. Its length is set by whichever instance fills it first.
    /// </summary>
    private static List<bool> HidePattern = new List<bool>();
    /// <summary>
    /// From this hit count on, OnHitReceived halves the share of rolls that lead to hiding.
    /// </summary>
    public int powderAtk_addHitCount = 20;
    /// <summary>
    /// Records whether HidePattern has been filled, so Awake and GetWarpPattern fill it once for
    /// all instances.
    /// </summary>
    private static bool statAlreadyInit = false;

    /// <summary>
    /// ワープに入るかどうかを判定する時間
    /// </summary>
    public float warpTime_Max = 6f;

    /// <summary>
    /// 使用WARPパターン
    /// </summary>
    int use_warpPattern;

    /// <summary>
    /// WARPまでの判定経過時間
    /// </summary>
    float warpTime_Count;

    /// <summary>
    /// Handle to the running WarpTimeCount coroutine, kept so StopWarpTimeCount can end it.
    /// </summary>
    Coroutine warpTimeCount_coroutine;
    /// <summary>
    /// Seconds of surfaced, unhindered time after which Update sends ATK2_Start.
    /// startPowderAtk_Spend accumulates toward it.
    /// </summary>
    public float powderAttack_Time = 10;
    float startPowderAtk_Spend;
    /// <summary>
    /// Below this hit count, IfJumpUpAttack always chooses hidden mode, whatever the roll.
    /// </summary>
    [SerializeField]
    int hiddenMinHitRate = 2;
    private Shaker _shaker;
    protected override void Awake()
    {
        base.Awake();
        // base.Awake runs first so that _EnemyCharacter is already found when HiddenStateEnable
        // changes its body group.
        if (Set_Hidden_Start)
            HiddenStateEnable();
        if (_shaker == null)
            _shaker = _EnemyCharacter.GetComponent<Shaker>();
        if (!statAlreadyInit)
        {
            for (int i = 0; i < warpSet.Length; i++)
            {
                HidePattern.Add(false);
            }
            statAlreadyInit = true;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each enable starts hidden with cleared counters. A use_warpPattern equal to the list
        // length means no pattern is held, so EndWarpPattern does nothing until GetWarpPattern
        // reserves one.
        HideMode = true;
        hitCount = 0;
        warpTime_Count = 0;
        startPowderAtk_Spend = 0;
        use_warpPattern = HidePattern.Count;
        stopHitCount = false;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        HideMode = false;
        // Releasing the reserved pattern on disable lets another instance take it.
        EndWarpPattern();
    }
    protected override void Update()
    {
        base.Update();
        // The powder timer runs only while surfaced and outside any ATK2 state. It pauses, without
        // resetting, while the character is frozen, down or stunned.
        if (!HideMode && !_fsm.enabledState.stateName.ToUpper().Contains("ATK2") &&  !_EnemyCharacter.isFreezing && !_EnemyCharacter._isDown && !_EnemyCharacter.isStunning)
        {
            startPowderAtk_Spend += Time.deltaTime;

            if (startPowderAtk_Spend > powderAttack_Time)
            {
                // Resetting before sending means the next automatic attack needs a full
                // powderAttack_Time again. At 10 seconds and 60 frames per second that is about
                // 600 frames.
                PoisonCountReset();
                _fsm.SendEventMasterOnly(-1490561464); // ATK2_Start
            }
        }
    }
    void OnDestroy()
    {
        // Destroying an instance clears the shared list once no instance holds a pattern.
        // GetWarpPattern refills it on its next call.
        if (statAlreadyInit && !HidePattern.Contains(true)) {
            HidePattern.Clear();
            statAlreadyInit = false;
        }
    }

    public WarpSet GetWarpSetPattern(int pattern)
    {
        return warpSet[pattern];
    }

    /// <summary>
    /// Reserves a warp pattern for this instance. A random index is tried first; if another
    /// instance holds it, the lowest free index is taken instead. With three slots flagged true,
    /// false, true and a roll of 0, the scan returns 1 and flags it. When every slot is flagged,
    /// the list length is returned and stored, meaning no pattern, so EndWarpPattern then frees
    /// nothing.
    /// </summary>
    public int GetWarpPattern()
    {
        // randomにカウントする
        int rand = UnityEngine.Random.Range(0, warpSet.Length);
        // Refills the shared list if OnDestroy has cleared it.
        if (!statAlreadyInit) {
            for (int i = 0; i < warpSet.Length; i++)
            {
                HidePattern.Add(false);
            }
            statAlreadyInit = true;
        }
        if (!HidePattern[rand])
        {
            HidePattern[rand] = true;
            use_warpPattern = rand;
            return rand;
        }
        else
        {
            int i = 0;
            for (; i < HidePattern.Count; i++)
            {
                if (!HidePattern[i])
                {
                    HidePattern[i] = true;
                    use_warpPattern = i;
                    return i;
                }
            }
            if (i >= HidePattern.Count)
            {
                use_warpPattern = HidePattern.Count;
                return HidePattern.Count;
            }
        }
        use_warpPattern = HidePattern.Count;
        return HidePattern.Count;
    }

    public void EndWarpPattern()
    {
        // Returns early when no pattern is held. Otherwise it clears the slot and marks none held,
        // so repeated calls free the slot only once.
        if (use_warpPattern >= HidePattern.Count)
            return;
        HidePattern[use_warpPattern] = false;
        use_warpPattern = HidePattern.Count;
    }

    public void CheckContinueHide()
    {
        // Only the master client decides; other clients follow the events it sends.
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        // While the warp timer is below warpTime_Max, the state gets the same event that
        // IfJumpUpAttack sends for hidden mode. Once the timer reaches the limit, the other event
        // is sent and the timer is zeroed for the next round.
        if (warpTime_Count < warpTime_Max)
        {
            _fsm.enabledState.SendEventMasterOnly(-438573369);
        }
        else
        {
            _fsm.enabledState.SendEventMasterOnly(-497158117);
            StopWarpTimeCount();
        }
    }

    public void StartWarpTimeCount()
    {
        // Stopping first ends any earlier coroutine and zeroes warpTime_Count, so every call
        // counts from zero with one coroutine running.
        StopWarpTimeCount();
        warpTimeCount_coroutine = StartCoroutine(WarpTimeCount());
    }

    private IEnumerator WarpTimeCount()
    {
        // Stops adding once the limit is reached, which leaves warpTime_Count at or just past
        // warpTime_Max for CheckContinueHide to see.
        while (warpTime_Count < warpTime_Max)
        {
            warpTime_Count += Time.deltaTime;
            yield return null;
        }
    }

    public void StopWarpTimeCount()
    {
        if (warpTimeCount_coroutine != null)
        {
            StopCoroutine(warpTimeCount_coroutine);
        }
        warpTime_Count = 0;
    }


    public void IfJumpUpAttack()
    {
        if (PhotonNetwork.isMasterClient)
        {
        // Hidden mode wins if the 0 to 99 roll is below show_attack_rate or too few hits have
        // landed. With show_attack_rate 30 and hiddenMinHitRate 2, one hit always hides, while
        // three hits hide 30% of the time.
        if (show_attack_rate > UnityEngine.Random.Range(0, 100) || hitCount < hiddenMinHitRate)
        {
            _fsm.enabledState.SendEvent(-438573369); // HiddenMode
        }
        else
        {
            _fsm.enabledState.SendEvent(-497158117); // Atk1
        }
        }
    }
    public void HitCountReset()
    {
        hitCount = 0;
    }
    public void StopHitCount()
    {
        stopHitCount = true;
    }
    public void StartHitCount()
    {
        stopHitCount = false;
    }
    /// <summary>
    /// Decides, per hit and on the master client only, whether the monster changes mode. Every path
    /// that sends no event clears the counter flag.
    /// </summary>
    public override void OnHitReceived()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        if (!stopHitCount)
            hitCount += 1;
        // Surfaced branch: once hideHit.hitMin hits are reached and the state is not hidden, the
        // first 0 to 99 roll passes only when it is at most applyRate, unless hitMax has been
        // reached. An applyRate of 40 passes 41 rolls in 100.
        if (!HideMode && hideHit.hitMin <= hitCount && !_fsm.enabledState.stateName.ToUpper().Contains("HIDDEN")) 
        {
            int rate = UnityEngine.Random.Range(0, 100);
            if (hideHit.hitMax > hitCount && hideHit.applyRate < rate)
            {
                _EnemyCharacter._counterFlag = false;
                return;
            }
            // The second roll lies in 0 up to (100 minus applyRate) and is compared with that span
            // divided by divider. With applyRate 40 the span is 60: divider 1 gives a threshold of
            // 60, so every roll hides. Divider 2, used from powderAtk_addHitCount hits on, gives
            // 30, so about half the rolls hide and the rest start ATK2.
            rate = UnityEngine.Random.Range(0, 100 - hideHit.applyRate);
            if (!_EnemyCharacter._isDead)
            {
                string enabledStateName;
                enabledStateName = _fsm.enabledState.stateName;
                // No change is started while the enabled state's name contains DMGBLOWN.
                if (enabledStateName.ToUpper().Contains("DMGBLOWN"))
                {
                    _EnemyCharacter._counterFlag = false;
                    return;
                }
                else
                {
                    int divider = 1;
                    if(hitCount >= powderAtk_addHitCount)
                    {
                        divider++;
                    }

                    if (rate < (100 - hideHit.applyRate) / divider)
                    {
                        StopShake();
                        // Entering hide mode zeroes the hit count, so the hidden branch counts
                        // toward jumpUpDownHit from scratch.
                        HideMode = true;
                        _EnemyCharacter._counterFlag = false;
                        hitCount = 0;
                        _fsm.SendEventMasterOnly(-1220290917);
                        return;
                    }
                    else
                    {
                        hitCount = 0;
                        _fsm.SendEventMasterOnly(-1490561464); // ATK2_Start

                        return;
                    }

                }
            }
        }
        else if (HideMode && jumpUpDownHit.hitMin <= hitCount && _fsm.enabledState.stateName.ToUpper().Contains("HIDDEN"))
        {
            // Hidden branch: the same first-roll gate applies, using jumpUpDownHit. Once it
            // passes, a living monster outside a DMGBLOWN state always surfaces.
            int rate = UnityEngine.Random.Range(0, 100);
            if (jumpUpDownHit.hitMax > hitCount && jumpUpDownHit.applyRate < rate)
            {
                _EnemyCharacter._counterFlag = false;
                return;
            }
            if (!_EnemyCharacter._isDead)
            {
                string enabledStateName;
                enabledStateName = _fsm.enabledState.stateName;
                if (enabledStateName.ToUpper().Contains("DMGBLOWN"))
                {
                    _EnemyCharacter._counterFlag = false;
                    return;
                }
                else
                {
                    StopShake();
                    // Surfacing ends hide mode and clears the count, so the surfaced branch again
                    // needs hideHit.hitMin hits.
                    HideMode = false;
                    hitCount = 0;
                    _fsm.SendEventMasterOnly(-247346876);
                    return;
                }
            }
        }
        // Reached when neither branch applies, or when the monster is dead inside one of them.
        _EnemyCharacter._counterFlag = false;
    }
    public void EndCounter()
    {
        _EnemyCharacter._counterFlag = false;
    }

    public override void OnDmgBlownEndEnable()
    {
        base.OnDmgBlownEndEnable();
        // A finished blow-back always leaves the monster surfaced and without super armor.
        EndHideMode();
    }

    public void PoisonCountReset()
    {
        startPowderAtk_Spend = 0;
    }
    /// <summary>
    /// Undoes SetHideMode and restarts the powder timer, so the first automatic ATK2 comes a full
    /// powderAttack_Time after surfacing.
    /// </summary>
    public void EndHideMode()
    {
        HideMode = false;
        _EnemyCharacter._counterFlag = false;
        _EnemyCharacter._isSuperArmor = false;
        startPowderAtk_Spend = 0;
    }
    public void SetHideMode()
    {
        _EnemyCharacter._isSuperArmor = true; // SuperArmor表示をつける
        HideMode = true;
    }
    public void StopShake()
    {
    }
    /// <summary>
    /// While hidden, the body accepts only ground-only attack targeting; HiddenStateDisable
    /// restores ALL.
    /// </summary>
    public void HiddenStateEnable()
    {
        if(_EnemyCharacter == null)
            return;
        _EnemyCharacter._MainBodyGroup._BodyTargetType = AtkTargetType.GROUND_ONLY;
    }
    public void HiddenStateDisable()
    {
        _EnemyCharacter._MainBodyGroup._BodyTargetType = AtkTargetType.ALL;
    }

    public override void OnDmgBlownStartEnable()
    {
        base.OnDmgBlownStartEnable();
        AllFlagReset();
    }

    /// <summary>
    /// Makes the body visible and targetable by all attacks, ends hide mode, releases the warp
    /// pattern, clears hits and zeroes the warp timer.
    /// </summary>
    public void AllFlagReset()
    {
        HiddenStateDisable();
        EndHideMode();
        EndWarpPattern();
        BodyShow();
        HitCountReset();
        StopWarpTimeCount();
    }
}
