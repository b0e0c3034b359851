/*
 * Serializable record type that adds no members to BaseTUserEquipRecord.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserEquipRecord : BaseTUserEquipRecord
{

}
