/*
 * Serializable subclass of BaseMQuestMapBattleWaveEnemyPack that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleWaveEnemyPack : BaseMQuestMapBattleWaveEnemyPack {}
