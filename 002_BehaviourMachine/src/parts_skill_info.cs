/*
 * Fills the name, level, type and description labels of a skill detail view from one of three
 * sources: a master skill, a skill set in an equipment slot, or a skill the user owns. Each setter
 * also stores the master skill it displays in _MSkill.
 */
using UnityEngine;

/// <summary>
/// スキルの詳細パーツ
/// </summary>
public class parts_skill_info : UIParts2
{
	//スキルマスターデータ
	public MSkill _MSkill;
	//スキルユーザーデータ
	public TUserSkill _TUserSkill;
	//スキルユーザーデータ
	public TUserEquipSlot _TUserEquipSlot;

	/// <summary>
	/// マスタースキルセット
	/// </summary>
	/// <param name="aMSkill"> </param>
	public void SetMSkill( MSkill aMSkill ) {
		_MSkill = aMSkill;
		_UILabelDic[ "lbl_skill_name" ].text = _MSkill.name;
		// A master skill with no user data shows the level of its main skill effect looked up with
		// 1.
		_UILabelDic[ "lbl_lv_val" ].text = _MSkill.GetMainSkillEffect( 1 ).lv.ToString();
		// Only active_flag 1 is labelled as active; every other value is shown as passive.
		if(_MSkill.active_flag == 1)
		{
			_UILabelDic[ "lbl_skill_type" ].text = "アクティブスキル";
		}
		else
		{
			_UILabelDic[ "lbl_skill_type" ].text = "パッシブスキル";
		}
		_UILabelDic[ "lbl_description" ].text = _MSkill.about;
	}

	/// <summary>
	/// 装備ユーザー付随のスキルセット
	/// </summary>
	/// <param name="aTUserEquipSlot"> </param>
	public void SetTUserEquipSlot( TUserEquipSlot aTUserEquipSlot ){
		_TUserEquipSlot = aTUserEquipSlot;
		_MSkill = _TUserEquipSlot.Skill;
		_UILabelDic[ "lbl_skill_name" ].text = _MSkill.name;
		// For slotted and owned skills the level comes from the user data, not from the master
		// record.
		_UILabelDic[ "lbl_lv_val" ].text = _TUserEquipSlot.lv.ToString();
		if(_MSkill.active_flag == 1)
		{
			_UILabelDic[ "lbl_skill_type" ].text = "アクティブスキル";
		}
		else
		{
			_UILabelDic[ "lbl_skill_type" ].text = "パッシブスキル";
		}
		_UILabelDic[ "lbl_description" ].text = _MSkill.about;
	}

	/// <summary>
	/// ユーザースキルセット
	/// </summary>
	/// <param name="aTUserSkill"> </param>
	public void SetTUserSkill( TUserSkill aTUserSkill ){
		_TUserSkill = aTUserSkill;
		_MSkill = _TUserSkill.Skill;
		_UILabelDic[ "lbl_skill_name" ].text = _MSkill.name;
		_UILabelDic[ "lbl_lv_val" ].text = _TUserSkill.lv.ToString();
		if(_MSkill.active_flag == 1)
		{
			_UILabelDic[ "lbl_skill_type" ].text = "アクティブスキル";
		}
		else
		{
			_UILabelDic[ "lbl_skill_type" ].text = "パッシブスキル";
		}
		_UILabelDic[ "lbl_description" ].text = _MSkill.about;
	}
	
}
