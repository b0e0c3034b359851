/*
 * Its only addition is copying _delayTimeToApply into the base _delayTimeForOnButton during Init.
 */
using UnityEngine;
using UniRx;

public class RegenerationSkillFx : BaseSkillFx
{
    public float _delayTimeToApply;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        _delayTimeForOnButton = _delayTimeToApply;
    }
}
