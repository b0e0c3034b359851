/*
 * Serializable subclass of BaseMQuestMapSymbol that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapSymbol : BaseMQuestMapSymbol {}
