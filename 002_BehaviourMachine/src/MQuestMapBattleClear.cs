/*
 * Serializable subclass of BaseMQuestMapBattleClear that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleClear : BaseMQuestMapBattleClear {}
