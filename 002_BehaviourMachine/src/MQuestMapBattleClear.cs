using System;
using Master;

[Serializable]
public class MQuestMapBattleClear : BaseMQuestMapBattleClear {}
