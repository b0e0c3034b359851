/*
 * An equipment cell with a hidden root-panel reference and an empty long-click handler.
 */
using UnityEngine;

public class GachaEquipCell : EquipBaseCell 
{
    [HideInInspector]
    public GameObject _rootPanel;

    void OnLongClick()
    {
    }
}
