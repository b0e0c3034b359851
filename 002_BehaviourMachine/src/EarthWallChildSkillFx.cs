/*
 * Spawns a rock-wall effect in front of the player and runs two short hit windows. On enable it
 * detaches from its prefab parent and places itself ahead of the player along the facing
 * direction. FxRoutine opens a 0.3 s hit window, waits while the rock animator is in the
 * earth_wall_start_2 state, then opens a 0.5 s window. Deactivate and OnDisable cancel pending
 * LeanTween calls on this object and restore the parent captured in Awake.
 */
using System.Collections;
using UnityEngine;

public class EarthWallChildSkillFx : BaseSkillFx
{
    public Animator _RockAnim;
    private Transform _DefaultParent;

    protected override void Awake()
    {
        base.Awake();
        // Captured once so the detach in OnEnable can be undone on every deactivation.
        this._DefaultParent = this.transform.parent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.transform.parent = null;
        // The x offset is _direction times 3.5; e.g. a _direction of -1 puts the rock at x - 3.5.
        this.transform.position = _Player.transform.position + new Vector3(_Player._direction * 3.5f, 0f, 0f);
        this.transform.rotation = _Player.transform.rotation;

        StartCoroutine(FxRoutine());
    }

    private IEnumerator FxRoutine()
    {
        this.HitActivate();

        LeanTween.delayedCall(this.gameObject, 0.3f, () =>
        {
            this.HitDeactivate();
        });


        int fxEndHash = Animator.StringToHash("Base Layer.earth_wall_start_2");
        // nameHash is compared with a full-path hash, so the state name must carry the layer
        // prefix. The loop only waits if the animator is already in that state when it is checked.
        while (this._RockAnim.GetCurrentAnimatorStateInfo(0).nameHash == fxEndHash)
        {
            yield return null;
        }

        this.HitActivate();

        LeanTween.delayedCall(this.gameObject, 0.5f, () =>
        {
            this.HitDeactivate();
        });
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup)
    {
        base.OnHit(aBodyCollGroup);

        PlaySE(3, 1);
    }

    public void Deactivate()
    {
        // Cancelling here stops a pending HitDeactivate from firing after the object is reused.
        LeanTween.cancel(this.gameObject);
        this.transform.parent = this._DefaultParent;
        this.gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        LeanTween.cancel(this.gameObject);

        this._Player.WaitEndOfFrame(() => // 파티클의 부모가 바뀔 때의 에러를 막기 위해 프레임 이후에 처리
        {
            this.transform.parent = this._DefaultParent;
        });
    }
}
