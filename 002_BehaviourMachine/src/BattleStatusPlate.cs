/*
 * An empty MonoBehaviour; BattleStatusRoot keeps a list of these components.
 */
using UnityEngine;


public class BattleStatusPlate : MonoBehaviour
{
    //==========================================================================
    public BattleStatusPlate() : 
        base()
    {
    }
}
