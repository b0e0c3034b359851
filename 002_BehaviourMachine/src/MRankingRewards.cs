using System;
using Master;

[Serializable]
public class MRankingRewards : BaseMRankingRewards
{
}
