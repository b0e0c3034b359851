using System;
using Master;

[Serializable]
public class MQuestPointupTerm : BaseMQuestPointupTerm {}
