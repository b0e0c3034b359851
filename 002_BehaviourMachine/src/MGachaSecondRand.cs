/*
 * Looks up the equipment record named by equip_id (as text) on first access and caches it; a null
 * result is looked up again next time.
 */
using System;


[Serializable]
public class MGachaSecondRand : BaseMGachaSecondRand
{
    private MEquip _equip = null;
    public MEquip Equip
    {
        get 
        {
            if(_equip == null) _equip = DatabaseHelper.GetMEquipById(base.equip_id.ToString());
            return _equip;
        }
    }
}
