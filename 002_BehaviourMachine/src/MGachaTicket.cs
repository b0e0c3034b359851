/*
 * Serializable subclass of BaseMGachaTicket that declares no members of its own.
 */
using System;

[Serializable]
public class MGachaTicket : BaseMGachaTicket
{
}
