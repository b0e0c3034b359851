/*
 * Serializable subclass of BaseMQuestArea that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestArea : BaseMQuestArea {}
