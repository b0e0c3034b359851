/*
 * Picks an FSM event by weighted random draw. GetSelectedEvent takes candidates from the attack
 * list when any hit event is true, and from the other list unless the enemy is forcing an attack.
 * It falls back to TO_IDLE, clears _forceAtk, then draws against the summed ratios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 確率間隔
/// </summary>
[Serializable]
public class EventRatio
{
    public FsmEventId _FsmEventId;
    /// <summary>
    /// A relative weight, meaningful only against the other selected ratios.
    /// </summary>
    public int _Ratio; 
}


public class EventRandomSelect : MonoBehaviour
{
    public List<EventRatio> _EventAtkList = new List<EventRatio>();
    public List<EventRatio> _EventOtherList = new List<EventRatio>();

    public FsmEventId GetSelectedEvent(Dictionary<int, bool> hitEvents, EnemyCharacter enemy)
    {
        List<EventRatio> selected = new List<EventRatio>();
        if (hitEvents.Count(p => p.Value == true) > 0)
        {
            foreach (EventRatio eventRatio in _EventAtkList)
            {
                // event mode
                foreach (var pair in DefConst.AttackEventList)
                {
                    // An attack entry is added once for each AttackEventList pair whose key is in
                    // hitEvents and whose value equals its event id, so several matches raise its
                    // weight. This test checks that the key is present, not that its value is
                    // true.
                    if (hitEvents.ContainsKey(pair.Key) && (int)eventRatio._FsmEventId == pair.Value)
                        selected.Add(eventRatio);
                }
            }
        }

        if (_EventOtherList.Count > 0 && !enemy._forceAtk)
        {
            selected.AddRange(_EventOtherList);
        }

        if (selected.Count <= 0)
        {
            EventRatio er = new EventRatio();
            er._FsmEventId = FsmEventId.TO_IDLE;
            er._Ratio = 100;
            selected.Add(er);
        }
        // _forceAtk is cleared on every call, after it has kept the other list out of this one.
        enemy._forceAtk = false;

        float sum = 0f;
        for (int i = 0; i < selected.Count; ++i)
        {
            sum += selected[i]._Ratio;
        }
        float random = Random.Range(0f, sum);
        float range = 0f;
        float rate = 0f;
        // Each entry owns the interval [range, rate): ratios 30 and 70 give [0,30) and [30,100),
        // so a draw of 45 selects the second. If all ratios are 0, the sum and the draw are both
        // 0, no interval matches and NONE is returned.
        for (int i = 0; i < selected.Count; ++i)
        {
            rate += selected[i]._Ratio;
            if (range <= random && random < rate)
                return selected[i]._FsmEventId;

            range += selected[i]._Ratio;
        }

        return FsmEventId.NONE;
    }
}
