/*
 * Serializable subclass of BaseMQuestMapBattleWave that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleWave : BaseMQuestMapBattleWave {}
