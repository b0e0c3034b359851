/*
 * Serializable town-scenario row; all data comes from its base.
 */
using System;
using UnityEngine;

[Serializable]
public class MTownScenario : BaseMTownScenario
{
    public MTownScenario()
    {
    }
}
