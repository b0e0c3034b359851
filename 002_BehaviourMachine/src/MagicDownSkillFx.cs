/*
 * Skill effect that copies its inspector delay _delayTimeToApply into the inherited
 * _delayTimeForOnButton after base initialisation.
 */
using UnityEngine;

public class MagicDownSkillFx : BaseSkillFx {

    public float _delayTimeToApply;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
        _delayTimeForOnButton = _delayTimeToApply;
    }
}
