/*
 * Serializable level-parameter row whose fields all come from its base.
 */
using System;
using UnityEngine;

[Serializable]
public class MUserLvParams : BaseMUserLvParams
{
    public MUserLvParams()
    {
    }
}
