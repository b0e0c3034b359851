/*
 * Serializable subclass of BaseMQuestMapBattle that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattle : BaseMQuestMapBattle {}
