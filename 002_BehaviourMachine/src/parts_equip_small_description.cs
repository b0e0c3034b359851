/*
 * Shows equipment details in a popup by handing either a user equipment record or a master
 * equipment entry to a child equip info part, which is looked up on first use.
 */
using UnityEngine;

public class parts_equip_small_description : parts_popup
{
	public parts_equip_info	_PartsEquipInfo;
	
	//Close
	protected override void OnClose()
	{
	}
	public void SetTUserEquip (TUserEquip aTUserEquip)
	{
		// Unity's bool test on a component also treats a destroyed object as missing, so the
		// lookup runs again in that case.
		if(!_PartsEquipInfo) {
			_PartsEquipInfo = GetParts<parts_equip_info>("parts_equip_info");
		}
		
		_PartsEquipInfo.SetTUserEquip(aTUserEquip);
	}
	
	public void SetMEquip(MEquip aMEquip, EquipPosition ep, bool friend = false)
	{
		if(!_PartsEquipInfo) {
			_PartsEquipInfo = GetParts<parts_equip_info>("parts_equip_info");
		}
		// Only the friend path passes the equip position; ep is ignored otherwise.
		if( friend == true ){
			_PartsEquipInfo.SetFriendEquip(aMEquip, ep);
		}
		else{
			_PartsEquipInfo.SetMEquip(aMEquip);
		}
	}

}
