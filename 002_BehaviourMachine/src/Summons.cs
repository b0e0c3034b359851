/*
 * Serializable data for one summon entry, including whether it is summoned.
 */
using UnityEngine;

[System.Serializable]
public class Summons 
{
    public bool isSummoned = false;
    public SuPosType posType;
    public int lv;

    public int viewID;
    public MQuestMapBattleSummonInfo info;

} // class
