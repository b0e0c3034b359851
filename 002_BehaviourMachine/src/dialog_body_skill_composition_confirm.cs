/// <summary>
/// Confirmation body for skill composition. It shows the base icon, the material icon with an "x N"
/// count, the composition cost, and both skill names. AwakeRun looks up each child part by name, so
/// either SetBody overload works only after AwakeRun has run. One overload takes the base as an
/// owned skill; the other takes it as an equipped slot, and its name comes from that slot's skill.
/// </summary>
public class dialog_body_skill_composition_confirm : UIParts2 {

	public parts_skill_icon _PartsSkillIconBase;

	/// <summary>
	/// 武器画像のパーツ
	/// </summary>
	public parts_skill_icon _PartsSkillIconMaterial;

	/// <summary>
	/// 合成費用のパーツ
	/// </summary>
	public parts_gold _PartsGold;

	/// <summary>
	/// Name labels under the base icon and the material icon, filled from each skill's master name.
	/// </summary>
	public parts_common_label _PartsCommonLabelBase;
	public parts_common_label _PartsCommonLabelMaterial;

	//-----------------------------------

	protected override void AwakeRun() {
		base.AwakeRun();
		// Each lookup uses the child's object name, so renaming a child in the prefab leaves the
		// field unset.
		this._PartsSkillIconBase = this.GetParts<parts_skill_icon>( "parts_skill_icon_base" );
		this._PartsSkillIconMaterial = this.GetParts<parts_skill_icon>( "parts_skill_icon_material" );
		this._PartsGold = this.GetParts<parts_gold>( "parts_gold" );
		this._PartsCommonLabelBase = this.GetParts<parts_common_label>( "parts_common_label_base" );
		this._PartsCommonLabelMaterial = this.GetParts<parts_common_label>( "parts_common_label_material" );
	}

	//-----------------------------------

	public void SetBody( TUserSkill aTUserSkillBase, TUserSkill aTUserSkillMaterial, int aCnt, int aGold ) {

		this._PartsSkillIconBase.SetTUserSkill( aTUserSkillBase );
		// The base icon shows no count label; only the material icon shows the quantity consumed.
		this._PartsSkillIconBase.SetShowLabel( false );
		this._PartsSkillIconMaterial.SetTUserSkill( aTUserSkillMaterial );
		// For example, aCnt = 3 shows "x 3".
		this._PartsSkillIconMaterial.SetLabel( "x "+aCnt );
		this._PartsGold.SetGold( "合成費用", aGold );
		this._PartsCommonLabelBase.SetLabel( aTUserSkillBase.Skill.name );
		this._PartsCommonLabelMaterial.SetLabel( aTUserSkillMaterial.Skill.name );
	}

	public void SetBody( TUserEquipSlot aTUserEquipSlot, TUserSkill aTUserSkillMaterial, int aCnt, int aGold ) {

		// This overload leaves the base icon's label visibility as the part already has it.
		this._PartsSkillIconBase.SetTUserEquipSlot( aTUserEquipSlot );
		this._PartsSkillIconMaterial.SetTUserSkill( aTUserSkillMaterial );
		this._PartsSkillIconMaterial.SetLabel( "x "+aCnt );
		this._PartsGold.SetGold( "合成費用", aGold );
		this._PartsCommonLabelBase.SetLabel( aTUserEquipSlot.Skill.name );
		this._PartsCommonLabelMaterial.SetLabel( aTUserSkillMaterial.Skill.name );
	}
}
