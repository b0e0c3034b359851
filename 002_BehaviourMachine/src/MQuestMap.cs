/*
 * Serializable subclass of BaseMQuestMap that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMap : BaseMQuestMap {}
