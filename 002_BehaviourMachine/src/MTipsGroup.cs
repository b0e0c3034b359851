/*
 * Serializable tips-group row adding nothing beyond BaseMTipsGroup.
 */
using System;
using UnityEngine;

[Serializable]
public class MTipsGroup : BaseMTipsGroup
{
    public MTipsGroup()
    {
    }
}
