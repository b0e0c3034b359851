/*
 * Serializable subclass of BaseMInvitationPrize that declares no members of its own.
 */
using System;

[Serializable]
public class MInvitationPrize : BaseMInvitationPrize
{
}
