using System;
using Master;

[Serializable]
public class MQuestMapOrder : BaseMQuestMapOrder {}
