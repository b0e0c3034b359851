/*
 * Serializable subclass of BaseMLoginBonusAround that declares no members of its own.
 */
using System;

[Serializable]
public class MLoginBonusAround : BaseMLoginBonusAround
{
}
