/*
 * Serializable subclass of BaseMNpc that declares no members of its own.
 */
using System;

[Serializable]
public class MNpc : BaseMNpc
{
}
