/*
 * Serializable record type that adds no members to BaseTUserTownScenario.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserTownScenario : BaseTUserTownScenario
{
}
