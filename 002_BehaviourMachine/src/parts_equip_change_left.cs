/*
 * Holds references to the from/to equip icons and the all-equip status plate for the left side of
 * an equip-change screen, resolving them by child name at awake.
 */
using UnityEngine;

public class parts_equip_change_left : UIParts2 {

	public parts_equip_icon _PartsEquipIconFrom;
	public parts_equip_icon _PartsEquipIconTo;
	public GameObject _PartsEquipIconEmptyTo;
	
	public parts_all_equip_status_plate _PartsAllEquipStatusPlate;
	
	#region MonoBehaviour	
	/// <summary>
	/// Each of the three references is looked up only when left unassigned; _PartsEquipIconEmptyTo
	/// has no lookup here.
	/// </summary>
	protected override void AwakeRun()
	{
		base.AwakeRun();
		
		if( _PartsEquipIconFrom == null )
			_PartsEquipIconFrom = GetParts<parts_equip_icon>( "parts_equip_icon_from" );
		if( _PartsEquipIconTo == null )
			_PartsEquipIconTo = GetParts<parts_equip_icon>( "parts_equip_icon_to" );
		if( _PartsAllEquipStatusPlate == null )
			_PartsAllEquipStatusPlate = GetParts<parts_all_equip_status_plate>( "parts_all_equip_status_plate" );
	}
	#endregion
}
