/*
 * Serializable subclass of BaseMQuestMapOrder that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapOrder : BaseMQuestMapOrder {}
