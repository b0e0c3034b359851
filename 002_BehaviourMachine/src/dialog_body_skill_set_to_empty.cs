/*
 * Confirmation body for putting a skill into an empty slot. It shows only the incoming skill's
 * info, through a part that OnEnableRun finds once.
 */
using UnityEngine;

public class dialog_body_skill_set_to_empty : UIParts2 {

	/// <summary>
	/// 交換後
	/// </summary>
	public TUserSkill _TUserSkill;

	public parts_skill_info2 _PartsSkillInfo;

	//------------------------------------------------

	protected override void OnEnableRun() {
		base.OnEnableRun();
		if( this._PartsSkillInfo == null ) {
			this._PartsSkillInfo = this.GetParts<parts_skill_info2>( "parts_skill_info2" );
		}
	}

	public void SetBody( TUserEquipSlot aTUserEquipSlotBefore, TUserSkill aTUserSkillSet ) {
		
		this._TUserSkill = aTUserSkillSet;
		// Only the incoming skill is shown, because the slot being filled has nothing to compare
		// against.
		this._PartsSkillInfo.SetTUserSkill( this._TUserSkill );
	}
}
