/*
 * Serializable tips row whose data comes from BaseMTips alone.
 */
using System;
using UnityEngine;

[Serializable]
public class MTips : BaseMTips
{
    public MTips()
    {
    }
}
