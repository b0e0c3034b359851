using System;
using Master;

[Serializable]
public class MQuestMapBattleDropComboRand : BaseMQuestMapBattleDropComboRand {}
