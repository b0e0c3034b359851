/*
 * Serializable subclass of BaseMQuestLocation that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestLocation : BaseMQuestLocation {}
