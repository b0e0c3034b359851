/*
 * Lets the player pick which of an equipment's slots gets a skill. OnEnableRun gathers the icon,
 * the info part and up to four slot buttons, and caches them. SetBody then fills in the equipment
 * name and skill details, and hands each visible slot, plus the API-success callback, to its
 * button. Which buttons are shown depends on the slot count and on whether the slot type fits the
 * skill's active_flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class dialog_body_skill_slot_select : UIParts2 {

	public TUserEquip _TUserEquip;

	public TUserSkill _TUserSkill;

	public parts_skill_icon _PartsSkillIcon;

	public parts_skill_info _PartsSkillInfo;

	public List<parts_skill_slot_select_button> _PartsSkillSlotSelectButtonList = new List<parts_skill_slot_select_button>();

	//------------------------------------------------

	protected override void OnEnableRun() {
		base.OnEnableRun();
		if( this._PartsSkillIcon == null ) {
			this._PartsSkillIcon = this.GetParts<parts_skill_icon>( "parts_skill_icon" );
		}
		// Disabling the icon's collision makes the skill icon display-only here.
		this._PartsSkillIcon.SetButtonCollisionActivate( false );

		if( this._PartsSkillInfo == null ) {
			this._PartsSkillInfo = this.GetParts<parts_skill_info>( "parts_skill_info" );
		}

		// ボタン
		if( this._PartsSkillSlotSelectButtonList.Count == 0 ) {
			// Buttons are collected only while the list is empty, so re-enabling does not add
			// duplicates; the cached list always has four entries.
			for( int i = 0; i < 4; i++ ) {
				var parts = this.GetParts<parts_skill_slot_select_button>( "parts_skill_slot_select_button_"+i );
				_PartsSkillSlotSelectButtonList.Add( parts );
			}
		}
	}

	public void SetBody( TUserEquip aTUserEquip, TUserSkill aTUserSkill, System.Action aOnApiSuccess ) {

		this._TUserEquip = aTUserEquip;
		this._TUserSkill = aTUserSkill;

		// 装備名
		this._UILabelDic["lbl_equip_name"].text = this._TUserEquip.Equip.name;

		// スキル情報
		this._PartsSkillIcon.SetTUserSkill( this._TUserSkill );
		this._PartsSkillIcon.SetShowLabel( false );
		
		this._PartsSkillInfo.SetTUserSkill( this._TUserSkill );

		// スロット状態


		List<TUserEquipSlot> visibleEquipSlotList = this._TUserEquip.GetEquipSlotListAll();
		for( int i = 0 ; i < 4 ; i++ ) {

			// Buttons past the equipment's slot count are hidden. For example, with two slots,
			// buttons 2 and 3 are turned off.
			if( visibleEquipSlotList.Count <= i ) {
				_PartsSkillSlotSelectButtonList[ i ].gameObject.SetActive( false );
				continue; // これ以上表示分はない
			}

			this._PartsSkillSlotSelectButtonList[ i ].SetTUserEquipSlot( aTUserEquip, visibleEquipSlotList[i], this._TUserSkill, aOnApiSuccess );

			var isVisibleActive = false;
			// An active slot is shown only for a skill with active_flag 1. A non-active slot is
			// shown for active_flag 0 or 2. Any other pairing hides the button.
			if( this._PartsSkillSlotSelectButtonList[i]._IsActiveSkillSlot == true && this._TUserSkill.Skill.active_flag == 1 ) {
				isVisibleActive = true;
			}
			if( this._PartsSkillSlotSelectButtonList[i]._IsActiveSkillSlot == false) {
				if( this._TUserSkill.Skill.active_flag == 2 || this._TUserSkill.Skill.active_flag == 0 ) {
					isVisibleActive = true;
				}
			}
			this._PartsSkillSlotSelectButtonList[ i ].gameObject.SetActive( isVisibleActive );
		}
	}
}
