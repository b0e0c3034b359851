/*
 * Serializable record pairing a title and prefab name with an area and quest id.
 */
using UnityEngine;
using System;

[Serializable]
public class SupportNPCBattleTutorial_Data
{
    public string title;
    public string prefabName;
    public int areaId;
    public int questId;
}
