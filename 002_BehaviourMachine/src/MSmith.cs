/*
 * Serializable subclass of BaseMSmith that declares no members of its own.
 */
using System;

[Serializable]
public class MSmith : BaseMSmith
{
}
