using System;
using Master;

[Serializable]
public class MQuestMapBattleStage : BaseMQuestMapBattleStage {}
