/*
 * Serializable subclass of BaseMQuestEntranceCriteria that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestEntranceCriteria : BaseMQuestEntranceCriteria {}
