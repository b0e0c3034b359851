using System;
using Master;

[Serializable]
public class MQuestMapBattleWaveSequence : BaseMQuestMapBattleWaveSequence {}
