/*
 * Serializable subclass of BaseMGachaLv that declares no members of its own.
 */
using System;

[Serializable]
public class MGachaLv : BaseMGachaLv
{
}
