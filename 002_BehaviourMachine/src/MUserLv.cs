/*
 * Serializable user-level row; all data comes from BaseMUserLv.
 */
using System;
using UnityEngine;

[Serializable]
public class MUserLv : BaseMUserLv
{
    public MUserLv()
    {
    }
}
