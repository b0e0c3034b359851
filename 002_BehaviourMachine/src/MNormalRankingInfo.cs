/*
 * Serializable subclass of BaseMNormalRankingInfo that declares no members of its own.
 */
using System;

[Serializable]
public class MNormalRankingInfo : BaseMNormalRankingInfo
{
}
