/*
 * Serializable subclass of BaseMEventLoginBonusRewards that declares no members of its own.
 */
using System;

[Serializable]
public class MEventLoginBonusRewards : BaseMEventLoginBonusRewards
{
}
