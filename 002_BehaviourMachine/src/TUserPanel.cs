/*
 * Serializable record type that adds no members to BaseTUserPanel.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserPanel : BaseTUserPanel
{
}
