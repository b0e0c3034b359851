/*
 * Serializable record type that adds no members to BaseTUserStatus.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserStatus : BaseTUserStatus
{
}
