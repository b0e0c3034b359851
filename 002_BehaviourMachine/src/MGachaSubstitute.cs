/*
 * Serializable subclass of BaseMGachaSubstitute that declares no members of its own.
 */
using System;

[Serializable]
public class MGachaSubstitute : BaseMGachaSubstitute
{
}
