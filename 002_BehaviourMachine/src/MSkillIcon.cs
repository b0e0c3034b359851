/*
 * Empty skill icon record; SkillIconWeaponType numbers six weapon kinds 0–5.
 */
using System;

[Serializable]
public class MSkillIcon : BaseMSkillIcon
{
	
}

public enum SkillIconWeaponType : int
{
    SWORD = 0,
    PIKE = 1,
    GUN = 2,
    WAND = 3,
    FIST = 4,
    PIKE_AND_SHIELD = 5,
}
