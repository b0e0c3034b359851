using System;
using Master;

[Serializable]
public class MQuestMapSymbolReplacementRand : BaseMQuestMapSymbolReplacementRand {}
