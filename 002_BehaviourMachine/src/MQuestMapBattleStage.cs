/*
 * Serializable subclass of BaseMQuestMapBattleStage that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleStage : BaseMQuestMapBattleStage {}
