/*
 * Copies _delayTimeToApply into _delayTimeForOnButton after the base Init has run.
 */
using UnityEngine;

public class ActiveBuffCommonSkillFx : BaseSkillFx
{

    public float _delayTimeToApply;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        _delayTimeForOnButton = _delayTimeToApply;
    }

}
