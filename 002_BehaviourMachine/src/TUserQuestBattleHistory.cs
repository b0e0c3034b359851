/*
 * Serializable record type that adds no members to BaseTUserQuestBattleHistory.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserQuestBattleHistory : BaseTUserQuestBattleHistory
{
}
