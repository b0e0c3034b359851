/*
 * Runs one fire pillar. On enable it clears its rotation, detaches and plays its start sounds, and
 * each hit plays another sound. On disable, the return to its original parent is handed to
 * _ParentFx's WaitThenCallbackRoutine with zero delay instead of being done directly.
 */
using UnityEngine;

public class VolcanoChildSkillFx : BaseSkillFx
{
    [SerializeField] VolcanoSkillFx _ParentFx;

    Transform _DefaultParent;

    protected override void Awake()
    {
        base.Awake();
        _DefaultParent = transform.parent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        transform.rotation = Quaternion.Euler(0, 0, 0);
        transform.parent = null;
        PlaySE(2, 1);
        PlaySE(2, 2, 0.1f);
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup)
    {
        base.OnHit(aBodyCollGroup);
        PlaySE(2, 3);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _ParentFx.WaitThenCallbackRoutine(0, () =>
        {
            transform.parent = _DefaultParent;
        });
    }
}
