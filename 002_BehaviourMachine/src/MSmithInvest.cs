/*
 * Serializable subclass of BaseMSmithInvest that declares no members of its own.
 */
using System;

[Serializable]
public class MSmithInvest : BaseMSmithInvest
{
}
