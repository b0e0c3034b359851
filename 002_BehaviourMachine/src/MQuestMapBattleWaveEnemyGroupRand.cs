/*
 * Serializable subclass of BaseMQuestMapBattleWaveEnemyGroupRand that declares no members of its
 * own.
 */
using System;

[Serializable]
public class MQuestMapBattleWaveEnemyGroupRand : BaseMQuestMapBattleWaveEnemyGroupRand {}
