/*
 * Serializable subclass of BaseMNormalAchievementInfo that declares no members of its own.
 */
using System;

[Serializable]
public class MNormalAchievementInfo : BaseMNormalAchievementInfo
{
}
