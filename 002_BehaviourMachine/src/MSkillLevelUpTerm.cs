using System;
using Master;

[Serializable]
public class MSkillLevelUpTerm : BaseMSkillLevelUpTerm
{
}
