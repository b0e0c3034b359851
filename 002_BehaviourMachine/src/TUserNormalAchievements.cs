/*
 * Serializable record type that adds no members to BaseTUserNormalAchievements.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserNormalAchievements : BaseTUserNormalAchievements
{
}
