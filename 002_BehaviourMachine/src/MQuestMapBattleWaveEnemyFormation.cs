/*
 * Serializable subclass of BaseMQuestMapBattleWaveEnemyFormation that declares no members of its
 * own.
 */
using System;

[Serializable]
public class MQuestMapBattleWaveEnemyFormation : BaseMQuestMapBattleWaveEnemyFormation {}
