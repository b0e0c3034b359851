/*
 * Serializable subclass of BaseMQuestMapBattleRand that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleRand : BaseMQuestMapBattleRand {}
