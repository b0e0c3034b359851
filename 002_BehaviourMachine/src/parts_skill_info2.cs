/*
 * Shows a compact skill card with an icon, name and level, filled from an equipment slot, an owned
 * skill or a master skill. The icon child is found the first time the card is enabled and made
 * unclickable. Because of this, the setters rely on OnEnableRun having run before they are called.
 */
using UnityEngine;

/// <summary>
/// スキルの詳細パーツ
/// </summary>
public class parts_skill_info2 : UIParts2
{
	//スキルユーザーデータ
	public TUserSkill _TUserSkill;
	//スキルユーザーデータ
	public TUserEquipSlot _TUserEquipSlot;
	//スキルマスター
	public MSkill _MSkill;

	//パーツスキルアイコン
	public parts_skill_icon _PartsSkillIcon;

	/// <summary>
	/// OnEnable
	/// </summary>
	protected override void OnEnableRun ()
	{
		base.OnEnableRun ();
		// The lookup and collision disabling happen only once. Later enables reuse the cached
		// icon.
		if ( !_PartsSkillIcon ) {
			_PartsSkillIcon = this.GetParts<parts_skill_icon>("parts_skill_icon");
			//当たり判定オフ
			_PartsSkillIcon._UIButtonDic["btn_coll"].GetComponent<Collider>().enabled =false;
			_PartsSkillIcon.SetButtonCollisionActivate( false );
		}
	}

	/// <summary>
	/// 装備ユーザー付随のスキルセット
	/// </summary>
	/// <param name="aTUserEquipSlot"> </param>
	public void SetTUserEquipSlot( TUserEquipSlot aTUserEquipSlot ){
		_TUserEquipSlot = aTUserEquipSlot;
		
		// This setter does not update _MSkill, so the field keeps whatever an earlier call stored.
		_PartsSkillIcon.SetTUserEquipSlot( _TUserEquipSlot );

		_UILabelDic[ "lbl_skill_name" ].text = _TUserEquipSlot.Skill.name;
		_UILabelDic[ "lbl_lv_val" ].text = _TUserEquipSlot.lv.ToString();
		// The card's own labels show the name and level, so the icon's built-in label is hidden.
		_PartsSkillIcon.SetShowLabel( false );

	}

	/// <summary>
	/// ユーザースキルセット
	/// </summary>
	/// <param name="aTUserSkill"> </param>
	public void SetTUserSkill( TUserSkill aTUserSkill ){
		_TUserSkill = aTUserSkill;
		_MSkill = _TUserSkill.Skill;
		
		_PartsSkillIcon.SetTUserSkill( _TUserSkill );

		
		_UILabelDic[ "lbl_skill_name" ].text = _MSkill.name;
		_UILabelDic[ "lbl_lv_val" ].text = _TUserSkill.lv.ToString();
		
		_PartsSkillIcon.SetShowLabel( false );
	}

	/// <summary>
	/// マスタースキルセット
	/// </summary>
	/// <param name="aMSkill"> </param>
	public void SetMSkill( MSkill aMSkill ) {
		_MSkill = aMSkill;

		_PartsSkillIcon.SetMSkill( _MSkill );

		_UILabelDic[ "lbl_skill_name" ].text = _MSkill.name;
		// Master data alone has no user level, so the level of the main skill effect looked up
		// with 1 is shown.
		_UILabelDic[ "lbl_lv_val" ].text = _MSkill.GetMainSkillEffect( 1 ).lv.ToString();
		
		_PartsSkillIcon.SetShowLabel( false );
	}
	
}
