/*
 * Serializable record type that adds no members to BaseTUserLogin.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserLogin : BaseTUserLogin
{
}
