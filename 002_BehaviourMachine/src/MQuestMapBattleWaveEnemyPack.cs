using System;
using Master;

[Serializable]
public class MQuestMapBattleWaveEnemyPack : BaseMQuestMapBattleWaveEnemyPack {}
