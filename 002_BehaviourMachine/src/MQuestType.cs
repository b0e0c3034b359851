/*
 * Serializable subclass of BaseMQuestType that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestType : BaseMQuestType {}
