/*
 * Confirmation body for swapping the skill in an occupied slot. The current slot is shown on the
 * left and the incoming skill on the right. SetBody also wires three buttons to caller callbacks:
 * set directly, set using a stone item, and go back. The info parts are found in OnEnableRun, so
 * the body must be enabled before SetBody is called.
 */
using System;
using UnityEngine;

public class dialog_body_skill_set_excange_confirm : UIParts2 {

	/// <summary>
	/// 交換前
	/// </summary>
	public TUserEquipSlot _TUserEquipSlotLeft;

	/// <summary>
	/// 交換後
	/// </summary>
	public MSkill _MSkill;

	/// <summary>
	/// ソース側のスキル画面
	/// </summary>
	public parts_skill_info2 _PartsSkillInfoLeft;

	/// <summary>
	/// ターゲットスキル
	/// </summary>
	public parts_skill_info2 _PartsSkillInfoRight;

	//------------------------------------------------

	protected override void OnEnableRun() {
		base.OnEnableRun();
		// Looking up only when null means repeated enables reuse the first lookup.
		if( this._PartsSkillInfoLeft == null ) {
			this._PartsSkillInfoLeft = this.GetParts<parts_skill_info2>( "parts_skill_info2_left" );
		}
		if( this._PartsSkillInfoRight == null ) {
			this._PartsSkillInfoRight = this.GetParts<parts_skill_info2>( "parts_skill_info2_right" );
		}
	}

	public void SetBody( TUserEquipSlot aTUserEquipSlotBefore, TUserSkill aTUserSkillSet, Action aOnClickSet, Action aOnClickSetByStone, Action aOnClickBack ) {
		
		this._TUserEquipSlotLeft = aTUserEquipSlotBefore;
		this._MSkill = aTUserSkillSet.Skill;

		this._PartsSkillInfoLeft.SetTUserEquipSlot( this._TUserEquipSlotLeft );
		this._PartsSkillInfoRight.SetTUserSkill( aTUserSkillSet );
		// The dialog itself runs no logic on these buttons; the caller's actions decide what
		// setting and backing out do.
		this._UIButtonDic["btn_ok_self"].SetOnClick( aOnClickSet );
		this._UIButtonDic["btn_ok_item"].SetOnClick( aOnClickSetByStone );
		this._UIButtonDic["btn_back"].SetOnClick( aOnClickBack );
	}
}
