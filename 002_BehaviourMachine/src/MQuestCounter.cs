using System;
using Master;

[Serializable]
public class MQuestCounter : BaseMQuestCounter {}
