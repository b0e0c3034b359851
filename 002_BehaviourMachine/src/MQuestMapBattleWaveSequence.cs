/*
 * Serializable subclass of BaseMQuestMapBattleWaveSequence that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleWaveSequence : BaseMQuestMapBattleWaveSequence {}
