/*
 * Sword skill effect whose collider group starts off and whose forward camera move is prepared in
 * Awake. SkillStart tilts the impact root on X by -10 degrees when the player faces positive X,
 * and +10 otherwise. Each hit also plays a sound. ShakeCamera shakes the shared camera after a
 * delay, and StopFx hides the effect and resets the camera position.
 */
using UnityEngine;
using UniRx;

public class MonobolteusSwordSkillFx : BaseSkillFx
{
    [SerializeField]
    private GameObject _fxObj;
    
    [SerializeField]
    private Transform _impactRoot;

    protected override void Awake()
    {
        base.Awake();
        _WeaponCollGroup.gameObject.SetActive(false);
        InitCameraMoveForward();
    }
    
    public void ShakeCamera(float delay)
    {
        CoroutineExtensions.WaitThenCallbackRoutine(this, delay, () => {
            CameraController.instance._CameraShaker.DoShake(0.5f, 0.05f);
        });
    }

    public override void SkillStart()
    {
        base.SkillStart();
        
        if (_Player._direction > 0)
        {
            _impactRoot.SetLocalEulerAnglesX(-10f);
        }
        else
        {
            _impactRoot.SetLocalEulerAnglesX(10f);
        }
    }
    
    public override void OnHit(BodyCollGroup aBodyCollGroup)
    {
       
        base.OnHit(aBodyCollGroup);
        
        PlaySE(2, 10);
    }
    
    public void StopFx()
    {
        _WeaponCollGroup.gameObject.SetActive(false);
        _fxObj.SetActive(false);
        ResetCameraPos();
    }
}
