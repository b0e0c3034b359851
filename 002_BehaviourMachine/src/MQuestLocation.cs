using System;
using Master;

[Serializable]
public class MQuestLocation : BaseMQuestLocation {}
