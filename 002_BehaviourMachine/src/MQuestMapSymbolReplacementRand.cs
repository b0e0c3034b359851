/*
 * Serializable subclass of BaseMQuestMapSymbolReplacementRand that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapSymbolReplacementRand : BaseMQuestMapSymbolReplacementRand {}
