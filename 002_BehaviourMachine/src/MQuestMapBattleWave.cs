using System;
using Master;

[Serializable]
public class MQuestMapBattleWave : BaseMQuestMapBattleWave {}
