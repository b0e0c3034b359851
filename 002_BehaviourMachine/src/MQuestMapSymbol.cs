using System;
using Master;

[Serializable]
public class MQuestMapSymbol : BaseMQuestMapSymbol {}
