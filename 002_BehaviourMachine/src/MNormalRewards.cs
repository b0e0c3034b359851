/*
 * Serializable subclass of BaseMNormalRewards that declares no members of its own.
 */
using System;

[Serializable]
public class MNormalRewards : BaseMNormalRewards
{
}
