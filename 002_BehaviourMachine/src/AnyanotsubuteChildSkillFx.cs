/*
 * An aura child that only forwards enable and disable to the common arm aura behaviour.
 */
using UnityEngine;

public class AnyanotsubuteChildSkillFx : ArmAuraCommonChildSkillFx {
    protected override void OnEnable() {
        base.OnEnable();
    }

    protected override void OnDisable() {
        base.OnDisable();
    }
}
