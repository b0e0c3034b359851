using System;
using Master;

[Serializable]
public class MQuestMapSymbolReplacementTerm : BaseMQuestMapSymbolReplacementTerm {}
