/*
 * Shows the four equipped items in fixed order: main, sub, head and body. OnEnableRun looks up
 * parts_equip_info_1 to _4 and binds list indices 0 to 3 to UserDataManager's equipped items.
 */
using System.Collections.Generic;

public class dialog_body_skill_list : UIParts2 {

	//▼装備中一覧用
	/// <summary>
	/// 装備中Info情報のパーツ
	/// </summary>
	public List<parts_equip_info> _PartsEquipInfoList = new List<parts_equip_info>();

	//------------------------------------------------

	protected override void OnEnableRun() {
		base.OnEnableRun();
		for( int i = 0 ; i < 4 ; i++ ) {

			this._PartsEquipInfoList.Add( this.GetParts<parts_equip_info>( "parts_equip_info_" + (i+1) ) );
		}
		// Index order matches the child names: index 0 is parts_equip_info_1 and shows the main
		// equipment.
		this._PartsEquipInfoList[0].SetTUserEquip( UserDataManager.equipMain );
		this._PartsEquipInfoList[1].SetTUserEquip( UserDataManager.equipSub );
		this._PartsEquipInfoList[2].SetTUserEquip( UserDataManager.equipHead );
		this._PartsEquipInfoList[3].SetTUserEquip( UserDataManager.equipBody );
	}
}
