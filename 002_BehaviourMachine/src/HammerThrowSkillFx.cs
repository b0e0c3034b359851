/*
 * Hammer-throw effect linked to the player's weapon hand. StartThrow waits _activeDelay, shows
 * _FxObj, and starts two loops. One re-opens the hit window every 0.2 s while the object stays
 * active; the other plays a sound every 0.2 s for _deactiveDelay seconds. After _deactiveDelay the
 * object is hidden, which ends the hit loop. StopFx stops all three coroutines and hides the
 * object at any point.
 */
using System.Collections;
using UnityEngine;

public class HammerThrowSkillFx : BaseSkillFx
{
    public GameObject _FxObj;
    public LinkTransform _FxLink;
    public float _activeDelay;
    public float _deactiveDelay;
    private Coroutine _throwRoutine;
    private Coroutine _hitActiveRoutine;
    private Coroutine _seRoutine;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        _FxLink._TraTarget = player._weaponHand;
    }

    public void StartThrow()
    {
        _throwRoutine = StartCoroutine(StartThrowRoutine());
    }

    private IEnumerator StartThrowRoutine()
    {
        yield return new WaitForSeconds(_activeDelay);
        _FxObj.SetActive(true);
        _hitActiveRoutine = StartCoroutine(HitActiveRoutine());
        _seRoutine = StartCoroutine(StartSeLoop());
        yield return new WaitForSeconds(_deactiveDelay);
        _FxObj.SetActive(false);
    }

    private IEnumerator HitActiveRoutine()
    {
        // Ends at the first check after _FxObj is hidden, either by StartThrowRoutine or by
        // StopFx.
        while (_FxObj.activeSelf)
        {
            HitActivate();
            yield return new WaitForSeconds(0.2f);
        }
    }

    private IEnumerator StartSeLoop()
    {
        float startTime = Time.time;
        // Timed from when the object is shown, so sound and visibility last about the same
        // _deactiveDelay; e.g. a 1 s delay plays the sound at 0, 0.2, 0.4, 0.6 and 0.8 s.
        while (Time.time - startTime < _deactiveDelay)
        {
            PlaySE(3, 13);
            yield return new WaitForSeconds(0.2f);
        }
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup)
    {
        base.OnHit(aBodyCollGroup);
        PlaySE(3, 1);
    }

    public void StopFx()
    {
        // Each handle is nulled after stopping, so a second StopFx call skips it.
        if (_throwRoutine != null)
        {
            StopCoroutine(_throwRoutine);
            _throwRoutine = null;
        }

        if (_hitActiveRoutine != null)
        {
            StopCoroutine(_hitActiveRoutine);
            _hitActiveRoutine = null;
        }

        if (_seRoutine != null)
        {
            StopCoroutine(_seRoutine);
            _seRoutine = null;
        }

        _FxObj.SetActive(false);
    }
}
