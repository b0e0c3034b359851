/*
 * Plays a delayed beam whose hits are tied to the beam Animator's states. StartShot waits the
 * given delay, shows the beam and _mahojinObj, and polls each frame until the beam state is
 * reached. It then calls HitActivate every _hitLoopSpan until the end state, closes the hit group
 * and triggers the exit on _mahojinAnim. StopFx halts both coroutines and hides everything at any
 * point.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MachineGolemHammerSkillFx : BaseSkillFx
{
    [SerializeField] GameObject _beamObj;
    [SerializeField] GameObject _mahojinObj;
    [SerializeField] Animator _beamAnim;
    [SerializeField] Animator _mahojinAnim;
    [SerializeField] float _hitLoopSpan;
    Coroutine _shotRoutine;
    Coroutine _hitActiveRoutine;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        _beamObj.SetActive(false);
        _mahojinObj.SetActive(false);
        _WeaponCollGroup.gameObject.SetActive(false);
    }

    public void StartShot(float delay)
    {
        _shotRoutine = StartCoroutine(ShotRoutine(delay));
    }

    IEnumerator ShotRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        _mahojinObj.SetActive(true);
        _beamObj.SetActive(true);
        // Polls each frame; if the Animator never enters this state, the routine waits until
        // StopFx stops it.
        while (!_beamAnim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.machine_golem_beam"))
        {
            yield return null;
        }
        _WeaponCollGroup.gameObject.SetActive(true);
        _hitActiveRoutine = StartCoroutine(HitActiveRoutine());

        while (!_beamAnim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.machine_golem_hammer_end"))
        {
            yield return null;
        }
        StopCoroutine(_hitActiveRoutine);
        _WeaponCollGroup.gameObject.SetActive(false);
        _mahojinAnim.SetTrigger("go_next");
    }

    IEnumerator HitActiveRoutine()
    {
        WaitForSeconds wait = new WaitForSeconds(_hitLoopSpan);
        while (true)
        {
            // The first hit lands at once, then one more each _hitLoopSpan.
            HitActivate();
            yield return wait;
        }
    }

    public void StopFx()
    {
        if (_shotRoutine != null)
        {
            StopCoroutine(_shotRoutine);
            _shotRoutine = null;
        }
        if (_hitActiveRoutine != null)
        {
            StopCoroutine(_hitActiveRoutine);
            _hitActiveRoutine = null;
        }
        _beamObj.SetActive(false);
        _mahojinObj.SetActive(false);
        _WeaponCollGroup.gameObject.SetActive(false);
    }
}
