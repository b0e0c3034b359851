using System;
using Master;

[Serializable]
public class MSkillSpecial : BaseMSkillSpecial
{
}
