/*
 * Serializable record type that shares BaseTUserPanel with TUserPanel and adds no members.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserPanelSet : BaseTUserPanel
{
}
