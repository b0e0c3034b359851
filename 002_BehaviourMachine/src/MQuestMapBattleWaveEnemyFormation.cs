using System;
using Master;

[Serializable]
public class MQuestMapBattleWaveEnemyFormation : BaseMQuestMapBattleWaveEnemyFormation {}
