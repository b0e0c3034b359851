using System;
using Master;

[Serializable]
public class MQuestMapBattleWaveEnemy : BaseMQuestMapBattleWaveEnemy {}
