/*
 * Serializable subclass of BaseMGachaImage that declares no members of its own.
 */
using System;

[Serializable]
public class MGachaImage : BaseMGachaImage
{
}
