/*
 * Serializable subclass of BaseMQuestMapBattleSummonInfo that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleSummonInfo : BaseMQuestMapBattleSummonInfo {}
