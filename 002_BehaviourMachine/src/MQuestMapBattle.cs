using System;
using Master;

[Serializable]
public class MQuestMapBattle : BaseMQuestMapBattle {}
