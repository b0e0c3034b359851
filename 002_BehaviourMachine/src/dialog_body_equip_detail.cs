/*
 * Equipment detail dialog. AwakeRun caches the rarity, icon, skill plate and status plate parts.
 * SetTUserEquip or SetMEquip then fills the labels and those parts from either a user-owned item
 * or a master record. The three-argument SetTUserEquip fills everything, then sets the status
 * plate again with the supplied before parameters. changeGender is passed on to the icon part.
 */
using UnityEngine;

/// <summary>
/// 装備詳細ダイアログ
/// </summary>
public class dialog_body_equip_detail : UIParts2
{
	public TUserEquip _TUserEquip;
	public MEquip _MEquip;
	public parts_skill_plate _PartsSkillPlate;
	public parts_equip_status_plate _PartsEquipStatusPlate;
	public parts_rare _PartsRare;
	public parts_equip_icon _PartsEquipIcon;
	public bool changeGender = false;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		_PartsRare = GetParts<parts_rare>("parts_rare");
		_PartsEquipIcon = GetParts<parts_equip_icon>("parts_equip_icon");
		_PartsEquipIcon.SetButtonCollisionActivate(false);
		_PartsSkillPlate = GetParts<parts_skill_plate>("parts_skill_plate");
		_PartsEquipStatusPlate = GetParts<parts_equip_status_plate>("parts_equip_status_plate");
	}

	/// <summary>
	/// 進化
	/// </summary>
	public void SetBody(Panel_Evolution panelEvo)
	{
		// Only during the equip-evolve town tutorial step: hands the last created dialog's yes
		// button to the evolution panel and gives it an empty end-effect action.
		if (TutorialManager.CheckTownTutorial(TutorialStep.equipEvolve))
		{
			panelEvo.tuResultDoneButton = DialogManager.gLastCreatedDialog._UIButtonDic["btn_yes"];
			panelEvo.tuEndFxAction = () => {
			};
		}
	}

	public void SetTUserEquip(TUserEquip aTUserEquip, BattleParam aBattleParamBefore, BattleParam aBattleParamBeforeJewel)
	{
		SetTUserEquip(aTUserEquip);
		// This replaces the plate values set by the one-argument call, using the same
		// GetEquipParams(0) and jewel params together with the before values.
		_PartsEquipStatusPlate.SetBattleParam(aBattleParamBefore, _TUserEquip.GetEquipParams(0), aBattleParamBeforeJewel, _TUserEquip.GetEquipParamsJewel(), false);
	}

	public void SetTUserEquip(TUserEquip aTUserEquip)
	{
		_TUserEquip = aTUserEquip;

		_UILabelDic["lbl_name"].text = _TUserEquip.Equip.name;
		_UILabelDic["lbl_description"].text = _TUserEquip.Equip.about;

		// The displayed level is derived from the item's experience through its level pattern.
		MEquipLv mEquipLv = DatabaseHelper.GetMEquipLevelByLVPattern(_TUserEquip.Equip.lv_pattern, _TUserEquip.exp, true);

		_UILabelDic["lbl_lv_val"].text = mEquipLv.lv.ToString();
		_UILabelDic["lbl_cost_val"].text = _TUserEquip.Equip.cost.ToString();
		// NOTE: 能力値の上昇値は現状から見込みが変わるためダイアログでは出さない。
		_UILabelDic["lbl_cost_val"].text = _TUserEquip.Equip.cost.ToString();

		_PartsRare.SetRare(_TUserEquip.Equip.rare, _TUserEquip.Equip.evolution_max_rare);

		_PartsEquipIcon.SetTUserEquip(_TUserEquip, changeGender);
		_PartsEquipIcon.SetShowLabel(false);
		_PartsSkillPlate.SetTUserEquip(_TUserEquip);
		_PartsEquipStatusPlate.SetBattleParam(_TUserEquip.GetEquipParams(0), _TUserEquip.GetEquipParamsJewel(), false);
	}

	public void SetMEquip(MEquip aMEquip)
	{
		_MEquip = aMEquip;

		_UILabelDic["lbl_name"].text = _MEquip.name;
		_UILabelDic["lbl_description"].text = _MEquip.about;

		// A master record is always shown at level 1.
		_UILabelDic["lbl_lv_val"].text = "1";
		// 歴代装備の能力値はダイアログで出さない。
		_UILabelDic["lbl_cost_val"].text = _MEquip.cost.ToString();
		_UILabelDic["lbl_cost_val"].text = _MEquip.cost.ToString();

		_PartsRare.SetRare(_MEquip.rare, _MEquip.evolution_max_rare);

		// The icon part takes a master record through the same SetTUserEquip method name.
		_PartsEquipIcon.SetTUserEquip(_MEquip, changeGender);
		_PartsEquipIcon.SetShowLabel(false);
		_PartsSkillPlate.SetMEquip(_MEquip);
		_PartsEquipStatusPlate.SetMEquip(_MEquip);
	}
}
