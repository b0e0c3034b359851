/*
 * Serializable subclass of BaseMEventRankingInfo that declares no members of its own.
 */
using System;

[Serializable]
public class MEventRankingInfo : BaseMEventRankingInfo
{
}
