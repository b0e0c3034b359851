using System;
using Master;

[Serializable]
public class MQuestType : BaseMQuestType {}
