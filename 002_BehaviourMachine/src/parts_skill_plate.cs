/*
 * Draws up to four skill holes and their icons for a piece of equipment, either from the user's
 * equipment slots or from the master defaults. The hole and icon children are looked up on first
 * use and cached by index 0 to 3. Each icon's click toggles the shared small description popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スキルプレートパーツ
/// </summary>
public class parts_skill_plate : UIParts2 {

	//装備ユーザーデータ
	public TUserEquip _TUserEquip;
	//装備マスターデータ
	public MEquip _MEquip;
	//パッシブスキル付きか否か
	public bool _HasPassiveSkill;

	//スキル小説明ポップアップ
	public parts_skill_small_description _PartsSkillSmallDescription;

	//スキルホールパーツリスト
	public List<parts_skill_hole> _PartsSkillHole = new List<parts_skill_hole>();
	//スキルアイコンパーツリスト
	public List<parts_skill_icon> _PartsSkillIcon = new List<parts_skill_icon>();

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset(){
		// Reset clears only the equipment reference; the holes and icons keep their last state
		// until the next SetTUserEquip.
		_TUserEquip = null;
	}

	/// <summary>
	/// The shared description popup is found on Awake and starts hidden, so it exists before any
	/// icon can be clicked.
	/// </summary>
	protected override void AwakeRun()
	{
		_PartsSkillSmallDescription = this.GetParts< parts_skill_small_description >( "parts_skill_small_description" );
		_PartsSkillSmallDescription.SetActiveTransition(false,false);
	}

	/// <summary>
	/// コンポーネント設定
	/// </summary>
	private void SetComponent(){


		//コンポーネント setup-------------
		if(this._PartsSkillHole.Count == 0){

			// There are exactly four holes and icons, named with suffixes 0 to 3; both setters
			// index them 0 to 3, so all four children must exist.
			for(int i = 0; i < 4; i++){
				_PartsSkillHole.Add( this.GetParts< parts_skill_hole >( "parts_skill_hole_" + i ) );
				_PartsSkillIcon.Add( this.GetParts< parts_skill_icon >( "parts_skill_icon_" + i ) );
			}
		}

	}

	/// <summary>
	/// ユーザー付随の装備データをセットする
	/// </summary>
	/// <param name="aTUserEquip"> </param>
	public void SetTUserEquip( TUserEquip aTUserEquip ){
		
		SetComponent();

		_TUserEquip = aTUserEquip;
		

		
		// Slots beyond the list's count have both their hole and icon hidden. For example, two
		// slots leave indices 2 and 3 hidden.
		List< TUserEquipSlot > es_list = _TUserEquip.GetEquipSlotListAll();
		
		_HasPassiveSkill = false;
		for(int i = 0; i < 4; i++){

			//ユーザーデータ付随のスキルアイコン--------------
			parts_skill_hole ph = _PartsSkillHole[i];
			parts_skill_icon pi = _PartsSkillIcon[i];
			
			// The click handler is set again on every call. Each delegate captures its own pi,
			// declared inside the loop, so it toggles the right icon.
			pi.SetOnClick(
				delegate {
					
					pi.TogglePopUp(_PartsSkillSmallDescription);
				}
			);
			
			
			//-----usualeffect with active off
			
			if( i <  es_list.Count ){
				if(es_list[i].Skill != null) {
					// A slot holding a skill with active_flag 3 or 4 is hidden completely and is
					// left out of the hole-type and passive checks.
					if(es_list[i].active_flag == 3 || es_list[i].active_flag == 4  ){
						pi.gameObject.SetActive(false);
						ph.gameObject.SetActive(false);
						continue;
					}
				}
				
				if(es_list[i].Skill != null) {
					pi.gameObject.SetActive(true);
					pi.SetTUserEquipSlot(es_list[i]);
				} else {
					pi.gameObject.SetActive(false);
				}
				
				
				ph.gameObject.SetActive(true);
				// On head and body gear every shown hole is passive. On other gear only index 0 is
				// an active hole and the rest are passive, so _HasPassiveSkill becomes true once a
				// passive hole is drawn.
				if( this._TUserEquip.Equip.GetEquipType() == EquipType.ARMOR
				   || this._TUserEquip.Equip.GetEquipType() == EquipType.CLOTHES
				   || this._TUserEquip.Equip.GetEquipType() == EquipType.HELMET
				   || this._TUserEquip.Equip.GetEquipType() == EquipType.CAP ){
					
					ph.SetHole(parts_skill_hole.HoleType.passive_skill);
					_HasPassiveSkill = true;
				}else{
					
					if(i==0){
						ph.SetHole(parts_skill_hole.HoleType.active_skill);
					}else{
						ph.SetHole(parts_skill_hole.HoleType.passive_skill);
						_HasPassiveSkill = true;
					}
				}
			}else{
				pi.gameObject.SetActive(false);
				ph.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// マスター付随の装備データをセットする
	/// </summary>
	/// <param name="aMEquip"> </param>
	public void SetMEquip( MEquip aMEquip ){
		
		SetComponent();

		_MEquip = aMEquip;

		// The default slots come from the database by equipment id; unlike the user path, hole
		// types here follow each slot's active_flag.
		IList<MEquipSlotDefault> n_list = DatabaseHelper.GetEquipSlotDefault( _MEquip.id);


		for(int i = 0; i < 4; i++){
			
			//マスターデータ付随のスキルアイコン--------------
			parts_skill_hole ph = _PartsSkillHole[i];
			parts_skill_icon pi = _PartsSkillIcon[i];
			
			pi.SetOnClick(
				delegate {
					
					pi.TogglePopUp(_PartsSkillSmallDescription);
				}
				);
			
			if( i < n_list.Count){

				if(n_list[i] != null) {
					if(n_list[i].active_flag == 3 || n_list[i].active_flag == 4  ){
						pi.gameObject.SetActive(false);
						ph.gameObject.SetActive(false);
						continue;
					}
				}


				// An active_flag of 1 gives an active hole and any other value a passive one. A
				// slot whose master skill is null still shows its hole with the icon hidden.
				if( n_list[i].active_flag == 1){

					ph.SetHole(parts_skill_hole.HoleType.active_skill);
				}else{

					ph.SetHole(parts_skill_hole.HoleType.passive_skill);
				}

				MSkill s = n_list[i].GetMSkill();
				if(s!=null){
					pi.gameObject.SetActive(true);
					pi.SetMSkill(s);
				}else{
					pi.gameObject.SetActive(false);
				}


			}else{
				pi.gameObject.SetActive(false);
				ph.gameObject.SetActive(false);
			}
		}
	}
}
