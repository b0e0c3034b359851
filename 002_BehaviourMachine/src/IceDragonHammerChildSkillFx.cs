/*
 * Runs the dragon part of the ice hammer skill. On enable it detaches and stands 3.4 units ahead
 * of the player. StartFx then waits _HitActiveDelay, opens the hit group, and lets Update count
 * _fxTimer down from _FxLoopTime. When the timer runs out it plays the exit animation and hides
 * itself 0.5 s later. The sync pair lets another client start the same effect midway from the
 * sender's remaining time and position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceDragonHammerChildSkillFx : BaseSkillFx
{

    public Animator _DragonFxAnim;
    public GameObject _DragonFxObj;

    public float _HitActiveDelay;
    public float _FxLoopTime;

    Transform _DefaultParent;
    float _fxTimer;

    /// <summary>
    /// Cleared by ReceiveCurrentFxSync around SetActive so that OnEnable skips its own placement
    /// and coroutine.
    /// </summary>
    bool _runOnEnable = true;

    protected override void Awake()
    {
        base.Awake();
        _DefaultParent = transform.parent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (!_runOnEnable) return;
        transform.parent = null;
        transform.rotation = new Quaternion();
        Vector3 charaPos = _Player.transform.position;
        if (_Player._direction > 0)
        {
            transform.position = charaPos + new Vector3(3.4f, 0, 0);
        }
        else
        {
            transform.position = charaPos - new Vector3(3.4f, 0, 0);
        }
        _WeaponCollGroup.gameObject.SetActive(false);
        _DragonFxObj.SetActive(true);
        StartCoroutine(StartFx());
    }

    protected override void Update()
    {
        base.Update();

        if(_fxTimer > 0f)
        {
            _fxTimer -= Time.deltaTime;

            // Clamped to zero so the wait in StartFx ends and a later sync check sees the effect
            // as finishing.
            if(_fxTimer < 0f)
            {
                _fxTimer = 0f;
            }
        }
    }
    IEnumerator StartFx(float timer = 0)
    {
        // A zero timer means a normal start with the hit delay; a synced start passes the
        // remaining time and skips the delay.
        if (timer == 0f)
        {
            yield return new WaitForSeconds(_HitActiveDelay);
        }
        _WeaponCollGroup.gameObject.SetActive(true);
        _fxTimer = timer == 0f ? _FxLoopTime : timer;
        while(_fxTimer > 0)
        {
            yield return null;
        }
        _DragonFxAnim.SetTrigger("go_next");
        yield return new WaitForSeconds(0.5f);
        Deactivate();
    }

    public void Deactivate()
    {
        transform.parent = _DefaultParent;
        gameObject.SetActive(false);
    }

    /************************************************
        ItemFxSyncable members
     ***********************************************/
    public override void SyncCurrentFxState(Dictionary<string, object> data = null)
    {
        // active 상태가 아니거나 애니메이션이 끝나서 이펙트가 끝나가는 상태면 보내지 않음
        if (!gameObject.activeSelf || _fxTimer <= 0f) return;
        if (data == null) data = new Dictionary<string, object>();
        // Add throws if the caller's dictionary already holds these keys.
        data.Add("remain_time", _fxTimer);
        data.Add("pos", gameObject.transform.position);
        base.SyncCurrentFxState(data);
    }
    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        if (gameObject.activeSelf) return;
        base.ReceiveCurrentFxSync(data);
        // The boxed value must be exactly a float for this unboxing cast to succeed.
        float remain_time = (float)data["remain_time"];
        Vector3 pos = (Vector3)data["pos"];
        transform.parent = null;
        transform.rotation = new Quaternion();
        _runOnEnable = false;
        gameObject.SetActive(true);
        _runOnEnable = true;
        _WeaponCollGroup.gameObject.SetActive(false);
        _DragonFxObj.SetActive(true);
        gameObject.transform.position = pos;
        StartCoroutine(StartFx(remain_time));
    }
}
