/*
 * Runs the skill-setting screen as a two-step flow. First the player picks an equipment icon,
 * which fills the left panel and offers a confirm button. Confirming switches to the skill list,
 * and picking a skill and confirming opens the slot-selection dialog. The chosen equipment and
 * skill are kept in _ObjEquipIconSelected and _ObjSkillIconSelected. Refreshing or re-sorting a
 * list clears the matching selection cursor, and changing its filter or sort also clears the
 * selection. While the skill list is shown, its dimming mode is recomputed every frame from the
 * selected equipment.
 */
using UnityEngine;

/// <summary>
/// スキルセットボディパーツ
/// </summary>
public class parts_body_skill_set : UIParts2 {

	//装備アイテムアイコンリスト
	public parts_equip_icon_list _PartsEquipIconList;
	//スキルアイコンリスト
	public parts_skill_icon_list _PartsSkillIconList;
	//スキルセット左パーツ
	public parts_skill_set_left _PartsSkillSetLeft;
	//スキル小説明ポップアップ
	public parts_skill_small_description _PartsSkillSmallDescription;
	//装備小説明ポップアップ
	public parts_equip_small_description _PartsEquipSmallDescription;
	//装備アイコン選択セル
	public parts_select_icon _PartsSelectIconEquip;
	//スキルアイコン選択セル
	public parts_select_icon _PartsSelectIconSkill;
	//選択されている装備
	public object _ObjEquipIconSelected;
	//選択されているスキル
	public object _ObjSkillIconSelected;
	//中心点のピボットとアンカ
	public Vector2 _PivotCnter;
	//シーン遷移のかかる時間
	public float _ScaleTransitionTime;

	/// <summary>
	/// 初回アップデート
	/// </summary>
	protected override void OnUpdateFirstRun ()
	{
		// Sub-parts set in the inspector are kept; only missing ones are looked up by child name,
		// so a wrong name leaves the field null and fails at the calls below.
		base.OnUpdateFirstRun ();

		//スキルセット左パーツの取得
		if ( !_PartsSkillSetLeft ) {
			_PartsSkillSetLeft = this.GetParts<parts_skill_set_left>("parts_skill_set_left");
		}
		
		//スキル小説明ポップアップの取得
		if ( !_PartsSkillSmallDescription ) {
			_PartsSkillSmallDescription = this.GetParts<parts_skill_small_description>("parts_skill_small_description");
		}
		//装備小説明ポップアップの取得
		if ( !_PartsEquipSmallDescription ) {
			_PartsEquipSmallDescription = this.GetParts<parts_equip_small_description>("parts_equip_small_description");
		}

		// 装備アイテムアイコンリストの取得
		if ( !_PartsEquipIconList ) {
			_PartsEquipIconList = this.GetParts<parts_equip_icon_list>( "parts_equip_icon_list" );
		}
		
		//スキルアイコンリストの取得
		if ( !_PartsSkillIconList ) {
			_PartsSkillIconList = this.GetParts<parts_skill_icon_list>("parts_skill_icon_list");
		}
		
		//装備アイテム選択セルの取得
		if ( !_PartsSelectIconEquip ) {
			_PartsSelectIconEquip = this.GetParts<parts_select_icon>( "parts_select_icon_equip" );
		}
		
		//スキル選択セルの取得
		if ( !_PartsSelectIconSkill ) {
			_PartsSelectIconSkill = this.GetParts<parts_select_icon>( "parts_select_icon_skill" );
		}

		// The screen opens with nothing selected and with the selection cursors, popups and left
		// panel hidden without animation.
		_ObjEquipIconSelected = null;
		_ObjSkillIconSelected = null;
		_PartsSelectIconEquip.SetActiveTransition(false,false);
		_PartsSelectIconSkill.SetActiveTransition(false,false);
		// Handlers are set through static calls on parts_icon<T>. Only equipment icons get a
		// long-click handler, which opens the detail dialog.
		parts_icon< parts_equip_icon >.SetOnClick ( OnClickEquip );
		parts_icon< parts_equip_icon >.SetOnLongClick ( OnLongClickEquip );
		parts_icon< parts_skill_icon >.SetOnClick ( OnClickSkill );
		_PartsSkillSmallDescription.SetActiveTransition(false,false);
		_PartsEquipSmallDescription.SetActiveTransition(false,false);
		_PartsSkillSetLeft.SetActiveTransition(false,false);
		
		// After a list rebuild the selection cursor is removed, since the icon it pointed at may
		// no longer be in the list.
		_PartsEquipIconList.SetOnUpdateList( () =>
		                                    {
			_PartsSelectIconEquip.Dispose();
		} );
		
		// A new filter or sort drops the equipment selection entirely: the cursor, the stored
		// object, the confirm button and the left panel.
		_PartsEquipIconList.SetOnChangeFilterSort( () =>
		                                          {
			_PartsSelectIconEquip.Dispose();
			_ObjEquipIconSelected = null;
			TownUIManager.instance.HideExecButton();
			_PartsSkillSetLeft.Reset();
		} );

		// After the skill list is rebuilt, its selection cursor is removed.
		_PartsSkillIconList.SetOnUpdateList ( () =>
		                                     {
			_PartsSelectIconSkill.Dispose();
		} );

		// Changing the skill filter or sort clears the stored skill and hides the confirm button,
		// but the chosen equipment is kept.
		_PartsSkillIconList.SetOnChangeFilterSort ( () =>
		                                           {
			_PartsSelectIconSkill.Dispose();
			_ObjSkillIconSelected = null;
			TownUIManager.instance.HideExecButton();
		} );
		
		
		// Both lists restart from their default filter and sort each time the screen first runs.
		_PartsEquipIconList.ResetFilterSort();
		_PartsSkillIconList.ResetFilterSort();
		
		// The skill list starts hidden and is put into skill_set mode before it is ever shown.
		// Only the equipment list is visible and filled at start.
		_PartsSkillIconList.SetActiveTransition(false,false);
		
		_PartsSkillIconList.SetUiMode( parts_skill_icon_list.UiMode.skill_set );
		_PartsEquipIconList.SetActiveTransition(true,false);
		_PartsEquipIconList.UpdateList();
		
	}

	/// <summary>
	/// アルファモードを設定する
	/// </summary>
	private void SetAlphaMode()
	{
		// Picks one of the skill list's alpha modes from the selected equipment's type and whether
		// it has a passive slot. For example, a LANCE with a passive slot gives
		// active_lance_and_passive.
		MEquip _meq = null;
		TUserEquip _tueq = null;

		if(this._ObjEquipIconSelected!=null){
			_tueq = ((EquipIconData)this._ObjEquipIconSelected)._TUserEquip;
			if(_tueq!=null){
				_meq = _tueq.Equip;
			}
		}

		// With no selection, or selected data that has no user or master equipment, the list's
		// current alpha mode is left as it is.
		if(_meq==null)return;
		if(_tueq==null) return;

		EquipType _eqtyp = _meq.GetEquipType();
		switch(_eqtyp){
		case EquipType.SWORD:
			if(_tueq.HasPassiveSlot()){
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_sword_and_passive );
			}else{
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_sword_only );
			}
			break;

		case EquipType.LANCE:
			if(_tueq.HasPassiveSlot()){
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_lance_and_passive );
			}else{
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_lance_only );
			}
			break;

		case EquipType.KNUCKLE:
			if(_tueq.HasPassiveSlot()){
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_knuckle_and_passive );
			}else{
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_knuckle_only );
			}
			break;
			
		case EquipType.HAMMER:
			if(_tueq.HasPassiveSlot()){
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_hammer_and_passive );
			}else{
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_hammer_only );
			}
			break;
			
		case EquipType.WAND:
			if(_tueq.HasPassiveSlot()){
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_wand_and_passive );
			}else{
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.active_wand_only );
			}
			break;

		// Head and body gear take only passive skills, so their mode is passive_only when a
		// passive slot exists and none otherwise. Types not listed here change nothing.
		case EquipType.HELMET:
		case EquipType.CAP:
		case EquipType.ARMOR:
		case EquipType.CLOTHES:
			if(_tueq.HasPassiveSlot()){
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.passive_only );
			}else{
				_PartsSkillIconList.SetAlphaMode( parts_skill_icon_list.AlphaMode.none );
			}
			break;
		}
	}

	
	/// <summary>
	/// 装備画面で選択決定した時のボタン制御
	/// </summary>
	private void SetEquipSelectExecButton()
	{
		// Confirming the equipment hides the equipment list, shows and refills the skill list, and
		// hides the confirm button until a skill is picked.
		TownUIManager.instance.SetExecButton( "決定" , delegate(){
			_PartsEquipIconList.SetActiveTransition(false,false);
			_PartsSkillIconList.SetActiveTransition(true,false);
			_PartsSkillIconList.UpdateList();
			TownUIManager.instance.HideExecButton();
			// The back button returns to the equipment list and drops any skill selection. It then
			// re-arms the equipment confirm button so the same equipment can be confirmed again.
			TownUIManager.instance.SetBackButton(
				delegate {
					_PartsEquipIconList.SetActiveTransition(true,false);
					_PartsSkillIconList.SetActiveTransition(false,false);
					
					if ( _ObjSkillIconSelected != null ) {
						_ObjSkillIconSelected = null;
					}
					SetEquipSelectExecButton();
				});

		});
	}

	/// <summary>
	/// スキル画面で選択決定した時のボタン制御
	/// </summary>
	private void SetSkillSelectExecButton()
	{
		// Both stored objects must be set here, because they are cast straight to EquipIconData
		// and SkillIconData.
		TownUIManager.instance.SetExecButton( "決定" , delegate(){
			//スキル変更ダイアログ
			DialogManager.OpenSkillSlotSelect((((EquipIconData)_ObjEquipIconSelected)._TUserEquip),((SkillIconData)_ObjSkillIconSelected)._TUserSkillCopy, delegate {
				
				// After the dialog finishes, the skill selection is cleared and the left panel is
				// redrawn from the same equipment so the new slot contents show. The skill list is
				// also refilled.
				_ObjSkillIconSelected = null;
				TownUIManager.instance.HideExecButton();
				_PartsSelectIconSkill.SetActiveTransition(false,false);
				_PartsSkillSetLeft.SetTUserEquip( (((EquipIconData)_ObjEquipIconSelected)._TUserEquip) );
				_PartsSkillIconList.UpdateList();
				DialogManager.Close();
			});
		});
	}

	/// <summary>
	/// アップデート
	/// </summary>
	protected override void UpdateRun ()
	{
		// SetAlphaMode is only evaluated while the skill list's GameObject is active, which is the
		// second step of the flow.
		if(this._PartsSkillIconList.gameObject.activeSelf){
			this.SetAlphaMode();
		}
		
	}

	/// <summary>
	/// 装備アイテム長押し用コールバック
	/// </summary>
	public void OnLongClickEquip ( parts_equip_icon aPartsEquipIcon) {
		
		DialogManager.OpenEquipDetail( aPartsEquipIcon._TUserEquip , false);
		
	}
	
	
	/// <summary>
	/// 装備アイテムのクリック用コールバック
	/// </summary>
	public void OnClickEquip ( parts_equip_icon aPartsEquipIcon ) {
		// The small description popup toggles on every click, including a click on the icon shown
		// in the left panel.
		aPartsEquipIcon.TogglePopUp ( _PartsEquipSmallDescription , false , false );
		// The icon in the left panel only shows its popup and is never selected as the target.
		if ( aPartsEquipIcon == _PartsSkillSetLeft._PartsEquipIcon ) {
			return;
		}
		// The stored object is what the confirm callbacks later cast to EquipIconData.
		_ObjEquipIconSelected = aPartsEquipIcon._Obj;
		
		_PartsSelectIconEquip.SetSelect( aPartsEquipIcon );
		_PartsSkillSetLeft.SetActiveTransition(true,false);
		_PartsSkillSetLeft.SetTUserEquip( aPartsEquipIcon._TUserEquip );
		SetEquipSelectExecButton();
	}
	
	
	/// <summary>
	/// スキルアイテムのクリック用コールバック
	/// </summary>
	public void OnClickSkill ( parts_skill_icon aPartsSkillIcon ) {
		// Only icons that are scroll-list elements react; other skill icons neither show a popup
		// nor change the selection.
		if ( aPartsSkillIcon._IsScrollElement ) {
			aPartsSkillIcon.TogglePopUp( _PartsSkillSmallDescription );
		}
		
		if ( !aPartsSkillIcon._IsScrollElement ) {
			return;
		}
		
		_PartsSelectIconSkill.SetSelect( aPartsSkillIcon );
		
		// The cursor still moves to an icon at alpha 0.5, but the selection is cleared and no
		// confirm button is offered for it.
		if ( aPartsSkillIcon._Alpha == 0.5f ) {
			_ObjSkillIconSelected = null;
			TownUIManager.instance.HideExecButton();
			_PartsSelectIconSkill.SetActiveTransition(false,false);
			return;
		}
		_ObjSkillIconSelected = aPartsSkillIcon._Obj;
		SetSkillSelectExecButton();
	}
}
