/*
 * Serializable weapon-skill-level row adding nothing to its base.
 */
using System;
using UnityEngine;

[Serializable]
public class MWeaponSkillLv : BaseMWeaponSkillLv
{
    public MWeaponSkillLv()
    {
    }
}
