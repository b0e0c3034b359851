/*
 * Serializable subclass of BaseMStoreInvest that declares no members of its own.
 */
using System;

[Serializable]
public class MStoreInvest : BaseMStoreInvest
{
}
