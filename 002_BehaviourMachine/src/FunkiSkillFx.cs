/*
 * Arm-aura skill effect with no behaviour of its own.
 */
using UnityEngine;

public class FunkiSkillFx : ArmAuraCommonSkillFx
{
    public FunkiSkillFx()
    {

    }
}
