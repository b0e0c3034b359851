/*
 * Serializable subclass of BaseMQuestMapBattleWaveEnemyResist that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleWaveEnemyResist : BaseMQuestMapBattleWaveEnemyResist {}
