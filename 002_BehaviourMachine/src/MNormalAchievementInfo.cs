using System;
using Master;

[Serializable]
public class MNormalAchievementInfo : BaseMNormalAchievementInfo
{
}
