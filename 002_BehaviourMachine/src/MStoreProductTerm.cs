/*
 * Serializable subclass of BaseMStoreProductTerm that declares no members of its own.
 */
using System;

[Serializable]
public class MStoreProductTerm : BaseMStoreProductTerm
{
}
