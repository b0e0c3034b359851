using System;
using Master;

[Serializable]
public class MNormalRankingInfo : BaseMNormalRankingInfo
{
}
