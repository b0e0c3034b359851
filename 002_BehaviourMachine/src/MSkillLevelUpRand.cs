/*
 * Serializable subclass of BaseMSkillLevelUpRand that declares no members of its own.
 */
using System;

[Serializable]
public class MSkillLevelUpRand : BaseMSkillLevelUpRand
{
}
