/*
 * Serializable subclass of BaseMSmithEmploy that declares no members of its own.
 */
using System;

[Serializable]
public class MSmithEmploy : BaseMSmithEmploy
{
}
