using System;
using Master;

[Serializable]
public class MQuestMapBattleSummonInfo : BaseMQuestMapBattleSummonInfo {}
