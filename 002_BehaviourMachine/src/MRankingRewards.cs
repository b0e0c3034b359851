/*
 * Serializable subclass of BaseMRankingRewards that declares no members of its own.
 */
using System;

[Serializable]
public class MRankingRewards : BaseMRankingRewards
{
}
