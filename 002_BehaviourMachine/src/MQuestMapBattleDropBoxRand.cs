/*
 * Serializable subclass of BaseMQuestMapBattleDropBoxRand that declares no members of its own.
 */
using System;

[Serializable]
public class MQuestMapBattleDropBoxRand : BaseMQuestMapBattleDropBoxRand {}
