/*
 * Serializable subclass of BaseMQuestMapBattleWaveEnemy that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleWaveEnemy : BaseMQuestMapBattleWaveEnemy {}
