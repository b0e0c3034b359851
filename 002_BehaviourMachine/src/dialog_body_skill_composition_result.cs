/// <summary>
/// Result body after a composition. It shows the resulting skill's icon, its name and its level
/// before and after. Each SetBody overload takes the result from UserDataManager's post-update data
/// instead of its arguments, and writes it into a static selection field on
/// parts_body_skill_composition2. If no result can be found, it shows the base with equal levels.
/// The slot overload tests _UserDataUp but reads from _UserDataUpCurRef. The skill overload prefers
/// a newly added skill, then an updated one.
/// </summary>
public class dialog_body_skill_composition_result : UIParts2 {

	/// <summary>
	/// 武器画像のパーツ
	/// </summary>
	public parts_skill_icon _PartsSkillIcon;

	public parts_common_label _PartsCommonLabel;

	//-----------------------------------

	protected override void AwakeRun() {
		base.AwakeRun();
		_PartsSkillIcon = this.GetParts<parts_skill_icon>( "parts_skill_icon" );
		_PartsCommonLabel = this.GetParts<parts_common_label>( "parts_common_label" );
	}

	//-----------------------------------

	public void SetBody( TUserEquipSlot aTUserEquipSlotBase ) {

		if(UserDataManager.instance._UserDataUp.visible_t_user_equip_slot != null && 0 < UserDataManager.instance._UserDataUp.visible_t_user_equip_slot.Length) {

			// The first visible slot becomes the shared selection, so the composition screen keeps
			// working on the upgraded slot.
			parts_body_skill_composition2.SELECT_T_USER_EQUIP_SLOT = UserDataManager.instance._UserDataUpCurRef.visible_t_user_equip_slot[0];
			this._PartsSkillIcon.SetTUserEquipSlot( UserDataManager.instance._UserDataUpCurRef.visible_t_user_equip_slot[0] );
			// "Before" comes from the argument and "After" from the refreshed slot, so a change
			// from lv 3 to lv 4 shows both numbers.
			this._UILabelDic["Label_lvVal_Before"].text = aTUserEquipSlotBase.lv.ToString();
			this._UILabelDic["Label_lvVal_After"].text = UserDataManager.instance._UserDataUpCurRef.visible_t_user_equip_slot[0].lv.ToString();
		}
		else{
			this._PartsSkillIcon.SetTUserEquipSlot( aTUserEquipSlotBase );
			this._UILabelDic["Label_lvVal_Before"].text = aTUserEquipSlotBase.lv.ToString();
			this._UILabelDic["Label_lvVal_After"].text = aTUserEquipSlotBase.lv.ToString();
		}
		this._PartsCommonLabel.SetLabel( _PartsSkillIcon._MSkill.name );
	}

	public void SetBody( TUserSkill aTUserSkillBase, TUserSkill aTUserSkillMaterial ) {

		TUserSkill[] aTUserSkillAdd = UserDataManager.instance._UserDataAdd.visible_t_user_skill;
		TUserSkill aTUserSkillUp = null;
		bool isFoundUp = false;

		// A non-empty added-skill list means composition produced a new skill entry; its first
		// element is shown and made the selected base.
		if(aTUserSkillAdd.Length != 0 )	{

			parts_body_skill_composition2.SELECT_BASE_T_USER_SKILL = aTUserSkillAdd[0];

			_PartsSkillIcon.SetTUserSkill( aTUserSkillAdd[0] );
			_PartsSkillIcon.SetShowLabel( false );
			_PartsCommonLabel.SetLabel( _PartsSkillIcon._MSkill.name );
			_UILabelDic["Label_lvVal_Before"].text = aTUserSkillBase.lv.ToString();
			_UILabelDic["Label_lvVal_After"].text = aTUserSkillAdd[0].lv.ToString(); 
			return;
		}

		TUserSkill[] a_user_skill2 = UserDataManager.instance._UserDataUp.visible_t_user_skill;
		TUserSkill[] a_user_skill_up_cur_ref = UserDataManager.instance._UserDataUpCurRef.visible_t_user_skill;

		// The search runs only when at least two updated skills exist. It takes the first entry
		// whose num is above zero and uses the same index in the current-ref list. For example,
		// nums [0, 2] select index 1.
		if(a_user_skill2.Length >= 2){
			for( int i = 0 ; i < a_user_skill2.Length ; i++ ) {

				TUserSkill aTUserSkill = a_user_skill2[i];
				if(aTUserSkill.num > 0) {
					aTUserSkillUp = a_user_skill_up_cur_ref[i];
					isFoundUp = true;
					break;
				}
			}
		}

		if( isFoundUp ) {
			parts_body_skill_composition2.SELECT_BASE_T_USER_SKILL = aTUserSkillUp;

			_PartsSkillIcon.SetTUserSkill( aTUserSkillUp );
			_PartsSkillIcon.SetShowLabel( false );
			_PartsCommonLabel.SetLabel( _PartsSkillIcon._MSkill.name );
			_UILabelDic["Label_lvVal_Before"].text = aTUserSkillBase.lv.ToString();
			_UILabelDic["Label_lvVal_After"].text = aTUserSkillUp.lv.ToString();

		} else{
			// With no added or updated skill, before and after both show the base's own level.
			_PartsSkillIcon.SetTUserSkill( aTUserSkillBase );
			_PartsSkillIcon.SetShowLabel( false );
			_PartsCommonLabel.SetLabel( _PartsSkillIcon._MSkill.name );
			_UILabelDic["Label_lvVal_Before"].text = aTUserSkillBase.lv.ToString();
			_UILabelDic["Label_lvVal_After"].text = aTUserSkillBase.lv.ToString();
		}
	}
}
