/*
 * Bundles one equipment record, wrapped as icon data, with the selection icon, tap callback and
 * the two small description panels used to show it, plus the slot it is chosen for.
 */
using UnityEngine;


public class TUserEquipSelect
{
    /// <summary>
    /// Starts at 0; ResetEquipSelectFlag in the list part sets it back to 0.
    /// </summary>
    public int selectSlotNumber;
    public EquipIconData equipIconData;
    public parts_select_icon selectIcon;
    public System.Action iconAction;
    public parts_skill_small_description skillSmallDescription;
    public parts_equip_small_description equipSmallDescription;

    public TUserEquipSelect
    (TUserEquip tUserEquip, parts_select_icon selectIcon, System.Action iconAction, 
        parts_skill_small_description skillSmallDescription, parts_equip_small_description equipSmallDescription)
    {
        equipIconData = new EquipIconData(tUserEquip);
        this.selectIcon = selectIcon;
        this.iconAction = iconAction;
        this.skillSmallDescription = skillSmallDescription;
        this.equipSmallDescription = equipSmallDescription;
    }
}
