/*
 * Serializable subclass of BaseMSkillLevelUpTerm that declares no members of its own.
 */
using System;

[Serializable]
public class MSkillLevelUpTerm : BaseMSkillLevelUpTerm
{
}
