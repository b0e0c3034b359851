/*
 * Serializable subclass of BaseMQuestCounter that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestCounter : BaseMQuestCounter {}
