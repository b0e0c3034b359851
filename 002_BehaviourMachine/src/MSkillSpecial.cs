/*
 * Serializable subclass of BaseMSkillSpecial that declares no members of its own.
 */
using System;

[Serializable]
public class MSkillSpecial : BaseMSkillSpecial
{
}
