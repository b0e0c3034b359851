/*
 * Serializable record type that adds no members to BaseTUserInvited.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserInvited : BaseTUserInvited
{
}
