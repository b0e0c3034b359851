/*
 * Serializable subclass of BaseMSmithProductTerm that declares no members of its own.
 */
using System;

[Serializable]
public class MSmithProductTerm : BaseMSmithProductTerm
{
}
