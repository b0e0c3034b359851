using System;
using Master;

[Serializable]
public class MQuestMapBattleWaveEnemyResist : BaseMQuestMapBattleWaveEnemyResist {}
