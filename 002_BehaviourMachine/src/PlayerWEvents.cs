/*
 * Extends PlayerEvents with a list of GameObjects, also readable through the elementList property.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerWEvents : PlayerEvents
{
    public List<GameObject> _elemetnsList = new List<GameObject>();
    

    public List<GameObject> elementList
    {
        get { return _elemetnsList; }
    }
}
