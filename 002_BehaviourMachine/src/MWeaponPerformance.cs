/*
 * Serializable weapon-performance row; data lives in its base class.
 */
using System;
using UnityEngine;

[Serializable]
public class MWeaponPerformance : BaseMWeaponPerformance
{
    public MWeaponPerformance()
    {
    }
}
