using System;
using Master;

[Serializable]
public class MQuestReward : BaseMQuestReward {}
