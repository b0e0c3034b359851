/*
 * Serializable subclass of BaseMShape that declares no members of its own.
 */
using System;

[Serializable]
public class MShape : BaseMShape
{
}
