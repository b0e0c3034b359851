using System;
using Master;

[Serializable]
public class MSkillLevelUpRand : BaseMSkillLevelUpRand
{
}
