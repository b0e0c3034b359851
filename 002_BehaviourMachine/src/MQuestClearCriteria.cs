using System;
using Master;

[Serializable]
public class MQuestClearCriteria : BaseMQuestClearCriteria {}
