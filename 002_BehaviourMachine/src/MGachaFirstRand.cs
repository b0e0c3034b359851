/*
 * Serializable subclass of BaseMGachaFirstRand that declares no members of its own.
 */
using System;

[Serializable]
public class MGachaFirstRand : BaseMGachaFirstRand
{
}
