/*
 * Serializable subclass of BaseMQuestClearCriteria that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestClearCriteria : BaseMQuestClearCriteria {}
