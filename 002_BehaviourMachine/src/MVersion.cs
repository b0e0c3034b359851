/*
 * Serializable version row adding nothing beyond BaseMVersion.
 */
using System;
using UnityEngine;

[Serializable]
public class MVersion : BaseMVersion
{
    public MVersion()
    {
    }
}
