/*
 * Serializable subclass of BaseMQuestPointupTerm that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestPointupTerm : BaseMQuestPointupTerm {}
