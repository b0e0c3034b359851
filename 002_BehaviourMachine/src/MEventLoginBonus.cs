/*
 * Serializable subclass of BaseMEventLoginBonus that declares no members of its own.
 */
using System;

[Serializable]
public class MEventLoginBonus : BaseMEventLoginBonus
{
}
