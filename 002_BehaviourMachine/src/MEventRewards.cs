/*
 * Serializable subclass of BaseMEventRewards that declares no members of its own.
 */
using System;

[Serializable]
public class MEventRewards : BaseMEventRewards
{
}
