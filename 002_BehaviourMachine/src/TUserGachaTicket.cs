/*
 * Serializable record type that adds no members to BaseTUserGachaTicket.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserGachaTicket : BaseTUserGachaTicket
{
}
