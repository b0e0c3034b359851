/*
 * Serializable subclass of BaseMQuestOpenTerm that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestOpenTerm : BaseMQuestOpenTerm {}
