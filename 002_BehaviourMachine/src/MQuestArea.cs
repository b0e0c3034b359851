using System;
using Master;

[Serializable]
public class MQuestArea : BaseMQuestArea {}
