/*
 * Displays one skill slot as a hole frame plus an optional skill icon with name and level labels.
 * It can be filled from a master default slot, from a master slot with the user's slot contents,
 * or from a user slot with the equipment position. An empty slot hides the labels and icon but
 * always keeps the hole.
 */
using UnityEngine;

/// <summary>
/// スキルスロットパーツ
/// </summary>
public class parts_skill_slot : UIParts2 {

	//スキルユーザーデータ
	public TUserEquipSlot _TUserEquipSlot;
	//装備ユーザーデータ
	public TUserEquip _TUserEquip;

	//パーツスキルアイコン
	public parts_skill_icon _PartsSkillIcon;

	//パーツスキルスロット
	public parts_skill_hole _PartsSkillHole;
	//位置タイプ
	public EquipPositionType _PosType;
	
	/// <summary>
	/// Awake時の実装ルーチン
	/// </summary>
	protected override void AwakeRun ()
	{
		base.AwakeRun ();
		_PartsSkillIcon = this.GetParts<parts_skill_icon>("parts_skill_icon");
		_PartsSkillHole = this.GetParts<parts_skill_hole>("parts_skill_hole");
	}

	/// <summary>
	/// マスターセット
	/// </summary>
	/// <param name="aMEquipSlotDefault"> </param>
	public void SetMEquipSlotDefault( MEquipSlotDefault aMEquipSlotDefault ) {


		//PartsSkillHole.SetHole を決める。
		if(aMEquipSlotDefault.active_flag == 1) {
			// The hole type follows the default slot's active_flag: 1 gives an active hole, any
			// other value a passive one.
			_PartsSkillHole.SetHole( parts_skill_hole.HoleType.active_skill );
		} else {
			_PartsSkillHole.SetHole( parts_skill_hole.HoleType.passive_skill );
		}

		//パーツスキルを決める

		MSkill ms = aMEquipSlotDefault.GetMSkill();
		// With no default skill the slot shows as an empty hole.
		if(ms == null) {
			_UILabelDic["lbl_lv_val"].gameObject.SetActive(false);
			_UILabelDic["lbl_lv"].gameObject.SetActive(false);
			_UILabelDic["lbl_name"].gameObject.SetActive(false);
			_PartsSkillIcon.SetActiveTransition(false,false);
		} else {

			_UILabelDic["lbl_lv_val"].gameObject.SetActive(true);
			_UILabelDic["lbl_lv"].gameObject.SetActive(true);
			_UILabelDic["lbl_name"].gameObject.SetActive(true);

			// Master-only data has no user level, so the level label is fixed to "1".
			_UILabelDic["lbl_lv_val"].text = "1";
			_UILabelDic["lbl_name"].text = ms.name;
			
			_PartsSkillIcon.SetActiveTransition(true, false);
			_PartsSkillIcon.SetMSkill(ms);
			_PartsSkillIcon.SetShowLabel(false);
		}

	}

	/// <summary>
	/// The hole type still comes from the master default, but whether anything is shown depends
	/// only on the user slot es.
	/// </summary>
	public void SetMEquipSlotDefault( MEquipSlotDefault aMEquipSlotDefault ,TUserEquipSlot es) {

		
		//PartsSkillHole.SetHole を決める。
		if(aMEquipSlotDefault.active_flag == 1) {
			_PartsSkillHole.SetHole( parts_skill_hole.HoleType.active_skill );
		} else {
			_PartsSkillHole.SetHole( parts_skill_hole.HoleType.passive_skill );
		}
		
		//パーツスキルを決める
		
		MSkill ms = aMEquipSlotDefault.GetMSkill();

		if(es == null || es.Skill == null ) {
			_UILabelDic["lbl_lv_val"].gameObject.SetActive(false);
			_UILabelDic["lbl_lv"].gameObject.SetActive(false);
			_UILabelDic["lbl_name"].gameObject.SetActive(false);
			_PartsSkillIcon.SetActiveTransition(false,false);
		} else {

			// A user skill with id 0 keeps the master default skill for the icon, while the labels
			// still come from es.
			if(es.Skill.id != 0){
				ms = es.Skill;
			}
			_UILabelDic["lbl_lv_val"].gameObject.SetActive(true);
			_UILabelDic["lbl_lv"].gameObject.SetActive(true);
			_UILabelDic["lbl_name"].gameObject.SetActive(true);
			
			_UILabelDic["lbl_lv_val"].text = es.lv.ToString();
			// This overload labels the slot with the skill's crystal_name, whereas the other
			// setters use name.
			_UILabelDic["lbl_name"].text = es.Skill.crystal_name;
			
			_PartsSkillIcon.SetActiveTransition(true, false);
			_PartsSkillIcon.SetMSkill(ms);
			_PartsSkillIcon.SetShowLabel(false);
		}
		
	}

	/// <summary>
	/// ユーザー装備スロットセット
	/// </summary>
	/// <param name="aTUserEquipSlot"> </param>
	/// <param name="aPosType"> </param>
	public void SetTUserEquipSlot( TUserEquipSlot aTUserEquipSlot , EquipPositionType aPosType){

		_PosType = aPosType;
		
		_TUserEquipSlot = aTUserEquipSlot;

		// Head and body slots are always passive. On other positions only slot no 1 is active, so
		// a weapon's slots no 2 and above show as passive.
		if(aPosType == EquipPositionType.head || aPosType == EquipPositionType.body){
			
			_PartsSkillHole.SetHole(parts_skill_hole.HoleType.passive_skill);
		}else if(_TUserEquipSlot.no == 1){
			
			_PartsSkillHole.SetHole(parts_skill_hole.HoleType.active_skill);
		}else{
			_PartsSkillHole.SetHole(parts_skill_hole.HoleType.passive_skill);
		}



		// The hole is set before this check, so an empty user slot still shows its frame.
		if(_TUserEquipSlot.Skill == null ){
			_UILabelDic["lbl_lv_val"].gameObject.SetActive(false);
			_UILabelDic["lbl_lv"].gameObject.SetActive(false);
			_UILabelDic["lbl_name"].gameObject.SetActive(false);
			_PartsSkillIcon.SetActiveTransition(false,false);
		}else{

			_UILabelDic["lbl_lv_val"].gameObject.SetActive(true);
			_UILabelDic["lbl_lv"].gameObject.SetActive(true);
			_UILabelDic["lbl_name"].gameObject.SetActive(true);

			_UILabelDic["lbl_lv_val"].text = _TUserEquipSlot.lv.ToString();
			_UILabelDic["lbl_name"].text = _TUserEquipSlot.Skill.name;
			_PartsSkillIcon.SetActiveTransition(true, false);
			_PartsSkillIcon.SetTUserEquipSlot(_TUserEquipSlot);
			_PartsSkillIcon.SetShowLabel(false);
		}
	}
	
}
