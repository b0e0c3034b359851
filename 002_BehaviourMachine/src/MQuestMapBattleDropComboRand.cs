/*
 * Serializable subclass of BaseMQuestMapBattleDropComboRand that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleDropComboRand : BaseMQuestMapBattleDropComboRand {}
