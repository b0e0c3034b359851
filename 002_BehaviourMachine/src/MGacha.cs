/*
 * Serializable subclass of BaseMGacha that declares no members of its own.
 */
using System;

[Serializable]
public class MGacha : BaseMGacha
{
}
