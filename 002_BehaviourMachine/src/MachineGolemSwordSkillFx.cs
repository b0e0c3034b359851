/*
 * Shows a swirl effect after a delay and keeps re-arming its hit check for a fixed duration. Init
 * hides the effect and the collider group. StartSwirl waits, shows both, then starts
 * HitActiveRoutine. StopFx cancels whichever tracked coroutines remain and hides everything.
 */
using System.Collections;
using UnityEngine;
using UniRx;

public class MachineGolemSwordSkillFx : BaseSkillFx
{
    [SerializeField]
    private GameObject _fxObj;
    
    [SerializeField]
    private Animator _fxAnim;
    
    [SerializeField]
    private float _hitLoopTime;
    
    [SerializeField]
    private float _hitLoopSpan;
    
    Coroutine _delayRoutine = null;
    Coroutine _hitActiveRoutine = null;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        
        _fxObj.SetActive(false);
        _WeaponCollGroup.gameObject.SetActive(false);
    }
    
    public void StartSwirl(float delay)
    {
        // Handle kept so StopFx can cancel a swirl that has not appeared yet.
        _delayRoutine = CoroutineExtensions.WaitThenCallbackRoutine(this, delay, () => {
            _fxObj.SetActive(true);
            _WeaponCollGroup.gameObject.SetActive(true);
            _hitActiveRoutine = StartCoroutine(HitActiveRoutine());
        });
    }

    private IEnumerator HitActiveRoutine()
    {
        var wait = new WaitForSeconds(_hitLoopSpan);
        var startTime = Time.time;
        
        // Example with _hitLoopTime 1.0 and _hitLoopSpan 0.3: HitActivate runs at 0, 0.3, 0.6 and
        // 0.9 seconds. At 1.2 the loop exits and hides the collider group.
        while (_hitLoopTime > Time.time - startTime)
        {
            HitActivate();
            yield return wait;
        }
        
        _WeaponCollGroup.gameObject.SetActive(false);
    }
    
    public void StopFx()
    {
        if (_delayRoutine != null)
        {
            StopCoroutine(_delayRoutine);
            _delayRoutine = null;
        }

        if (_hitActiveRoutine != null)
        {
            StopCoroutine(_hitActiveRoutine);
            _hitActiveRoutine = null;
        }
        
        _fxObj.SetActive(false);
        _WeaponCollGroup.gameObject.SetActive(false);
    }
}
