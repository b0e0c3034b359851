using System;
using Master;

[Serializable]
public class MQuestMap : BaseMQuestMap {}
