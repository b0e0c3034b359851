/*
 * Serializable subclass of BaseMStoreInvestMaterial that declares no members of its own.
 */
using System;

[Serializable]
public class MStoreInvestMaterial : BaseMStoreInvestMaterial
{
}
