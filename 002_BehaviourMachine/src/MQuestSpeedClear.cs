using System;
using Master;

[Serializable]
public class MQuestSpeedClear : BaseMQuestSpeedClear {
	
}
