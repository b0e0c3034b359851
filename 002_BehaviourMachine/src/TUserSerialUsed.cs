/*
 * Serializable record type that adds no members to BaseTUserSerialUsed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserSerialUsed : BaseTUserSerialUsed
{
}
