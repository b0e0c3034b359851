/*
 * Fills a status plate's labels from main and sub BattleParam sets and their differences.
 * SetBattleParam stores the current and previous sets, then SetBase, SetTypeAtk and SetTypeDef
 * read the current and diff fields and route each stat through SetMainLabel, SetSubLabel or
 * SetDiff by label name. Main values are written as plain integers without hiding, while sub and
 * diff labels are hidden when their value is exactly zero. All the writers are virtual, so a
 * subclass can change formatting without changing which stat goes to which label.
 */
using UnityEngine;

public class parts_equip_status_plate_base : UIParts2
{
	// 表示ステータス
	public BattleParam _BattleParamMainCur;
	public BattleParam _BattleParamMainLast;
	public BattleParam _BattleParamMainDiff;
	public BattleParam _BattleParamSubCur;
	public BattleParam _BattleParamSubLast;
	public BattleParam _BattleParamSubDiff;

	/// <summary>
	/// Calls UIParts2's AwakeRun directly, so a subclass can reach that version from its own Awake
	/// handling.
	/// </summary>
	protected void BaseAwakeRun()
	{
		base.AwakeRun();
	}

	/// <summary>
	/// Uses the same set as current and previous, describing a state with no change between them.
	/// </summary>
	public void SetBattleParam (BattleParam aBattleParamMain, BattleParam aBattleParamSub)
	{
		_BattleParamMainCur = aBattleParamMain;
		_BattleParamMainLast = aBattleParamMain;
		_BattleParamSubCur = aBattleParamSub;
		_BattleParamSubLast = aBattleParamSub;
	}
	
	/// <summary>
	/// Current takes the To sets and previous the From sets; the diff fields are not touched here.
	/// </summary>
	public void SetBattleParam (BattleParam aBattleParamFromMain, BattleParam aBattleParamToMain, BattleParam aBattleParamFromSub, BattleParam aBattleParamToSub)
	{
		_BattleParamMainCur = aBattleParamToMain;
		_BattleParamMainLast = aBattleParamFromMain;
		_BattleParamSubCur = aBattleParamToSub;
		_BattleParamSubLast = aBattleParamFromSub;
	}
	
	protected virtual void SetMainLabel(string aLabelName, float aVal)
	{
		UILabel lLabel = _UILabelDic[aLabelName];
		// The int cast truncates toward zero, so 42.9 shows as 42, and zero still shows as 0.
		lLabel.text = ((int)aVal).ToString();
	}
	
	protected virtual void SetSubLabel(string aLabelName, float aVal)
	{
		UILabel lLabel = _UILabelDic[aLabelName];
	
		// Exact zero hides the label; any other value, even 0.3, shows it, and 0.3 reads as "( 0
		// )".
		if(aVal == 0){
			if(lLabel.gameObject.activeSelf){
				lLabel.gameObject.SetActive(false);
			}
		} 
		else {
			if(!lLabel.gameObject.activeSelf){
				lLabel.gameObject.SetActive(true);
			}
			lLabel.text = "( "+((int)aVal).ToString()+" )";
		}
	}
	
	protected virtual void SetDiff(string aLabelName, float aVal)
	{
		UILabel lLabel = _UILabelDic[aLabelName];
		if(aVal == 0){
			if(lLabel.gameObject.activeSelf){
				lLabel.gameObject.SetActive(false);
			}
		}
		else {
			if(!lLabel.gameObject.activeSelf){
				lLabel.gameObject.SetActive(true);
			}
			// Positive gets a plus sign and TownUIManager's plus colour: 5 shows "+5", -3.7 shows
			// "-3" in the minus colour, and 0.4 shows "+0".
			if(aVal > 0){
				lLabel.text = "+"+((int)aVal).ToString();
				lLabel.color = TownUIManager.instance._ColorPlus;
			}
			else {
				lLabel.text = ((int)aVal).ToString();
				lLabel.color = TownUIManager.instance._ColorMinus;
			}
		}
	}
	
	/// <summary>
	/// Reads Cur for values and Diff for changes; the main HP row uses hp_max while the sub HP row
	/// uses hp.
	/// </summary>
	protected virtual void SetBase()
	{
		// main
		SetMainLabel("lbl_hp_main_val",	_BattleParamMainCur.hp_max);
		SetMainLabel("lbl_patk_main_val",_BattleParamMainCur.atk);
		SetMainLabel("lbl_pdef_main_val",_BattleParamMainCur.def);
		SetMainLabel("lbl_matk_main_val",_BattleParamMainCur.spell_atk);
		SetMainLabel("lbl_mdef_main_val",_BattleParamMainCur.spell_def);
		SetMainLabel("lbl_spd_main_val",	_BattleParamMainCur.avoid);
		SetMainLabel("lbl_cri_main_val",	_BattleParamMainCur.critical);
		// sub
		SetSubLabel("lbl_hp_sub_val",		_BattleParamSubCur.hp);
		SetSubLabel("lbl_patk_sub_val",	_BattleParamSubCur.atk);
		SetSubLabel("lbl_pdef_sub_val",	_BattleParamSubCur.def);
		SetSubLabel("lbl_matk_sub_val",	_BattleParamSubCur.spell_atk);
		SetSubLabel("lbl_mdef_sub_val",	_BattleParamSubCur.spell_def);
		SetSubLabel("lbl_spd_sub_val",	_BattleParamSubCur.avoid);
		SetSubLabel("lbl_cri_sub_val",	_BattleParamSubCur.critical);
		// diff
		SetDiff("lbl_hp_main_diff",_BattleParamMainDiff.hp_max);
		// Diff labels cover both main and sub sets, unlike the element rows below, which use main
		// only.
		SetDiff("lbl_patk_main_diff",	_BattleParamMainDiff.atk);
		SetDiff("lbl_pdef_main_diff",	_BattleParamMainDiff.def);
		SetDiff("lbl_matk_main_diff",_BattleParamMainDiff.spell_atk);
		SetDiff("lbl_mdef_main_diff",_BattleParamMainDiff.spell_def);
		SetDiff("lbl_spd_main_diff",	_BattleParamMainDiff.avoid);
		SetDiff("lbl_cri_main_diff",	_BattleParamMainDiff.critical);
		SetDiff("lbl_hp_sub_diff",	_BattleParamSubDiff.hp);
		SetDiff("lbl_patk_sub_diff",	_BattleParamSubDiff.atk);
		SetDiff("lbl_pdef_sub_diff",	_BattleParamSubDiff.def);
		SetDiff("lbl_matk_sub_diff",_BattleParamSubDiff.spell_atk);
		SetDiff("lbl_mdef_sub_diff",_BattleParamSubDiff.spell_def);
		SetDiff("lbl_spd_sub_diff",	_BattleParamSubDiff.avoid);
		SetDiff("lbl_cri_sub_diff",	_BattleParamSubDiff.critical);
	}
	
	/// <summary>
	/// Element attack rows come only from the main sets; thunder_atk feeds the volt labels.
	/// </summary>
	protected virtual void SetTypeAtk()
	{
		SetMainLabel("lbl_fire_atk_val",		_BattleParamMainCur.element.fire_atk);
		SetMainLabel("lbl_ice_atk_val",		_BattleParamMainCur.element.ice_atk);
		SetMainLabel("lbl_volt_atk_val",		_BattleParamMainCur.element.thunder_atk);
		SetMainLabel("lbl_light_atk_val",	_BattleParamMainCur.element.light_atk);
		SetMainLabel("lbl_dark_atk_val",		_BattleParamMainCur.element.dark_atk);
		SetDiff("lbl_fire_atk_diff",_BattleParamMainDiff.element.fire_atk);
		SetDiff("lbl_ice_atk_diff",	_BattleParamMainDiff.element.ice_atk);
		SetDiff("lbl_volt_atk_diff",_BattleParamMainDiff.element.thunder_atk);
		SetDiff("lbl_light_atk_diff",_BattleParamMainDiff.element.light_atk);
		SetDiff("lbl_dark_atk_diff",_BattleParamMainDiff.element.dark_atk);
	}
	
	/// <summary>
	/// Mirrors SetTypeAtk for the element defence fields.
	/// </summary>
	protected virtual void SetTypeDef()
	{
		SetMainLabel("lbl_fire_def_val",		_BattleParamMainCur.element.fire_def);
		SetMainLabel("lbl_ice_def_val",		_BattleParamMainCur.element.ice_def);
		SetMainLabel("lbl_volt_def_val",		_BattleParamMainCur.element.thunder_def);
		SetMainLabel("lbl_light_def_val",	_BattleParamMainCur.element.light_def);
		SetMainLabel("lbl_dark_def_val",		_BattleParamMainCur.element.dark_def);
		SetDiff("lbl_fire_def_diff",_BattleParamMainDiff.element.fire_def);
		SetDiff("lbl_ice_def_diff",_BattleParamMainDiff.element.ice_def);
		SetDiff("lbl_volt_def_diff",_BattleParamMainDiff.element.thunder_def);
		SetDiff("lbl_light_def_diff",_BattleParamMainDiff.element.light_def);
		SetDiff("lbl_dark_def_diff",_BattleParamMainDiff.element.dark_def);
	}
}
