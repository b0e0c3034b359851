/*
 * A singleton component that only holds a public list of BattleStatusPlate components, empty at
 * construction.
 */
using UnityEngine;
using System.Collections.Generic;


public class BattleStatusRoot : SingletonMonoBehaviour<BattleStatusRoot>
{
    public List<BattleStatusPlate> _BattleStatusPlateList = new List<BattleStatusPlate>();

    public BattleStatusRoot() : 
        base()
    {


    }
}
