/*
 * Serializable record type that adds no members to BaseTUserEquipEvaluation.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserEquipEvaluation : BaseTUserEquipEvaluation
{
}
