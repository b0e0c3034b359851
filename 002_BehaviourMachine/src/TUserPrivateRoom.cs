/*
 * Serializable record type that adds no members to BaseTUserPrivateRoom.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserPrivateRoom : BaseTUserPrivateRoom
{
}
