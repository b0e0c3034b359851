/*
 * Runs the base hit handling _delayTimeToApply seconds later, through a routine hosted by this
 * component.
 */
using UnityEngine;

public class AttackUp2SkillFx : BaseSkillFx {

    public float _delayTimeToApply;

    public override void OnHit(BodyCollGroup aBodyCollGroup)
    {
        CoroutineExtensions.WaitThenCallbackRoutine(this, _delayTimeToApply, () =>
        {
            base.OnHit(aBodyCollGroup);
        });
    }

}
