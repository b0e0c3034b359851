/*
 * Serializable subclass of BaseMQuestReward that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestReward : BaseMQuestReward {}
