/*
 * Serializable record type that adds no members to BaseTUserRankingStatus.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserRankingStatus : BaseTUserRankingStatus
{
}
