using System;
using Master;

[Serializable]
public class MQuestOpenTerm : BaseMQuestOpenTerm {}
