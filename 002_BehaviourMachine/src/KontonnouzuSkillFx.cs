/*
 * Skill effect that runs the base hit handling, schedules HitActivate, and plays a sound on every
 * hit.
 */
using UnityEngine;

public class KontonnouzuSkillFx : BaseSkillFx {

    public override void OnHit(BodyCollGroup aBodyCollGroup) {
        base.OnHit(aBodyCollGroup);

        // 1秒後に再び当たり判定を有効化
        CoroutineExtensions.WaitThenCallbackRoutine(this, 1f, HitActivate);

        PlaySE(2, 10);
    }
}
