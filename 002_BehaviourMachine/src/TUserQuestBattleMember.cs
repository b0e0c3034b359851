/*
 * Serializable record type that adds no members to BaseTUserQuestBattleMember.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserQuestBattleMember : BaseTUserQuestBattleMember
{
}
