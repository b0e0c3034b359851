/*
 * Serializable subclass of BaseMQuestSpeedClear that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestSpeedClear : BaseMQuestSpeedClear {
	
}
