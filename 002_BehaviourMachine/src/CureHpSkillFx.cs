/*
 * Three cure skill effects, each delayed by the inspector value _delayTimeToApply. Variants 1 and
 * 3 copy it into the inherited _delayTimeForOnButton after base initialisation. Variant 2 keeps
 * the base hit handling but runs it only after that delay.
 */
using UnityEngine;

public class CureHp1SkillFx : BaseSkillFx {

    public float _delayTimeToApply;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
        _delayTimeForOnButton = _delayTimeToApply;
    }

}

public class CureHp2SkillFx : BaseSkillFx {

    public float _delayTimeToApply;

    public override void OnHit(BodyCollGroup aBodyCollGroup) {
        CoroutineExtensions.WaitThenCallbackRoutine(this, _delayTimeToApply, () => {
            base.OnHit(aBodyCollGroup);
        });
    }

}

public class CureHp3SkillFx : BaseSkillFx {

    public float _delayTimeToApply;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
        _delayTimeForOnButton = _delayTimeToApply;
    }

}
