/*
 * Body that shows material left unused by a composition and the gold refunded for it. Its only
 * input is SetBody, called after AwakeRun has found the three child parts.
 */
using UnityEngine;

public class dialog_body_skill_composition_didnt_use : UIParts2 {

	/// <summary>
	/// 武器画像のパーツ
	/// </summary>
	public parts_skill_icon _PartsSkillIcon;

	/// <summary>
	/// 武器ラベルのパーツ
	/// </summary>
	public parts_common_label _PartsCommonLabel;

	/// <summary>
	/// 返却額のパーツ
	/// </summary>
	public parts_gold _PartsGold;

	//-----------------------------------

	protected override void AwakeRun() {
		base.AwakeRun();
		this._PartsSkillIcon = this.GetParts<parts_skill_icon>( "parts_skill_icon" );
		// Turning off the icon's collider makes it display-only, so tapping it does nothing in
		// this dialog.
		this._PartsSkillIcon.GetComponentInChildren<BoxCollider>().enabled = false;
		this._PartsCommonLabel = this.GetParts<parts_common_label>( "parts_common_label" );
		this._PartsGold = this.GetParts<parts_gold>( "parts_gold" );
	}

	//-----------------------------------

	public void SetBody( TUserSkill aTUserSkill, int aSkillDidntUse, int aGoldDidntUse ) {

		this._PartsSkillIcon.SetTUserSkill( aTUserSkill );
		this._PartsSkillIcon.SetLabel( "x "+aSkillDidntUse );
		// The name comes from the icon's _MSkill, which SetTUserSkill sets just above, so this
		// line must stay after that call.
		this._PartsCommonLabel.SetLabel( _PartsSkillIcon._MSkill.name );
		this._PartsGold.SetGold( "返却額", aGoldDidntUse );
	}
}
