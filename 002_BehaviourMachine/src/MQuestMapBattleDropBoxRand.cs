using System;
using Master;

[Serializable]
public class MQuestMapBattleDropBoxRand : BaseMQuestMapBattleDropBoxRand {}
