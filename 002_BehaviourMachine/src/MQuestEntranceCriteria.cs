using System;
using Master;

[Serializable]
public class MQuestEntranceCriteria : BaseMQuestEntranceCriteria {}
