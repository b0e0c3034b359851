/*
 * Serializable record type that adds no members to BaseTUserMultiBattlePoints.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserMultiBattlePoints : BaseTUserMultiBattlePoints
{
}
