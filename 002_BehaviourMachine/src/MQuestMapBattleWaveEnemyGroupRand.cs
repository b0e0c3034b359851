using System;
using Master;

[Serializable]
public class MQuestMapBattleWaveEnemyGroupRand : BaseMQuestMapBattleWaveEnemyGroupRand {}
