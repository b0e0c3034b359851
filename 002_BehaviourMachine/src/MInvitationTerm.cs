/*
 * Serializable subclass of BaseMInvitationTerm that declares no members of its own.
 */
using System;

[Serializable]
public class MInvitationTerm : BaseMInvitationTerm
{
}
