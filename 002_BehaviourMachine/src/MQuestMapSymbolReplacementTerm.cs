/*
 * Serializable subclass of BaseMQuestMapSymbolReplacementTerm that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapSymbolReplacementTerm : BaseMQuestMapSymbolReplacementTerm {}
