/*
 * Serializable record type that adds no members to BaseTUserLock.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserLock : BaseTUserLock
{
}
