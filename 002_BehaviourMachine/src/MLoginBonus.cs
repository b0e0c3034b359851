/*
 * Serializable subclass of BaseMLoginBonus that declares no members of its own.
 */
using System;

[Serializable]
public class MLoginBonus : BaseMLoginBonus
{
}
