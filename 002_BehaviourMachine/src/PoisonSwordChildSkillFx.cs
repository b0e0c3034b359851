/*
 * After the shared aura init, sets the LinkTransform target to the player's weapon hand.
 */
using UnityEngine;
using UniRx;

public class PoisonSwordChildSkillFx : ArmAuraCommonChildSkillFx
{
    public LinkTransform _auraLink;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        _auraLink._TraTarget = _Player._weaponHand;
    }
}
