/*
 * Aura skill pair whose only behaviour is the parent setting the inherited _delayTimeForOnButton
 * to 1.2 after base initialisation.
 */
using UnityEngine;

public class IchigekihissatsuChildSkillFx : ArmAuraCommonChildSkillFx {

}


public class IchigekihissatsuSkillFx : ArmAuraCommonSkillFx {

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
        _delayTimeForOnButton = 1.2f;
    }
}
