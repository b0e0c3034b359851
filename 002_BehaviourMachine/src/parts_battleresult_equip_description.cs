//------------------------------
// 戦闘結果画面の装備アイコン押下時情報ポップアップ
//------------------------------
using UnityEngine;

/// <summary>
/// Popup part that passes one user equipment record to a child equipment info part for display.
/// </summary>
public class parts_battleresult_equip_description : parts_popup {
	private TUserEquip _TEquip;

	public parts_battleresult_equip_info _PartsBattleResultEquipInfo;

	//Init
	protected override void OnEnableRun()
	{
		base.OnEnableRun();

		//Get
		if( _PartsBattleResultEquipInfo == null ){
			// The child is looked up by name only when no reference is assigned, so later enables
			// reuse the cached part.
			_PartsBattleResultEquipInfo = GetParts<parts_battleresult_equip_info>("parts_battleresult_equip_info");
		}
	}
	//Close
	protected override void OnClose()
	{
	}
	
	public void SetDescription( TUserEquip tEquip )
	{
		gameObject.SetActive(true);
		
		_TEquip = tEquip;

		// Needs _PartsBattleResultEquipInfo to be set, either in the inspector or by the lookup in
		// OnEnableRun.
		_PartsBattleResultEquipInfo.SetTUserEquip( _TEquip );
	}
}
