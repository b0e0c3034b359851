/*
 * Serializable subclass of BaseMSmithInvestMaterial that declares no members of its own.
 */
using System;

[Serializable]
public class MSmithInvestMaterial : BaseMSmithInvestMaterial
{
}
