using System;
using Master;

[Serializable]
public class MQuestMapBattleRand : BaseMQuestMapBattleRand {}
