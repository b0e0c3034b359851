/*
 * Serializable record type that adds no members to BaseTUserTitle.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserTitle : BaseTUserTitle
{
}
