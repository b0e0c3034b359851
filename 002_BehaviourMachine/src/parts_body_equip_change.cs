/*
 * Drives the equipment change screen for four slots: main, sub, head and body. OnUpdateFirstRun
 * builds the overview state, with the current equipment on the right and cost and total power on
 * the left, and wires the slot buttons. Picking a slot stores it in _EquipPositionSelected and
 * calls OpenScrollList, which switches the left panel to a From/To comparison, restores that
 * slot's saved filter and sort, and fills the icon list. Clicks on list icons go through
 * OnClickEquip, which sets or clears the To choice and recomputes stats and the projected cost.
 * OnClickChange writes the choice into UserDataManager and sends ApiEquipChange. A tutorial branch
 * locks colliders and registers buttons and actions with an additive tutorial scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装備変更 中身
/// </summary>
public class parts_body_equip_change : UIParts2 { 
	/// <summary>
	/// Slot being edited. The slot buttons and slot icons set it before OpenScrollList runs, and
	/// every per-slot switch in this class reads it, including filter/sort, cost projection,
	/// SetFromParam and OnClickChange.
	/// </summary>
	public EquipPosition _EquipPositionSelected;
	public parts_equip_change_right _PartsEquipChangeRight;
	public parts_equip_change_left _PartsEquipChangeLeft;
	public parts_equip_icon_list _PartsEquipIconList;
	public parts_select_icon     _PartsSelectIconEquip;
	public parts_equip_small_description _PartsEquipSmallDescription;
	
	/// <summary>
	/// Filled by SetFromParam from the slot's current equipment. Unselect and OnClickEquip compare
	/// against this value, and OnClickEquip replaces the To value on each new pick.
	/// </summary>
	public BattleParam     _BattleParamFrom; // 選択前の装着装備のステータス
	public BattleParam     _BattleParamTo;   // 選択後の装着装備のステータス

	/// <summary>
	/// Jewel counterparts of the base params, taken from GetEquipParamsJewel. They are passed to
	/// the status plate next to the base params.
	/// </summary>
	public BattleParam     _BattleParamFromJewel; // 選択前の装着装備のステータス
	public BattleParam     _BattleParamToJewel;   // 選択後の装着装備のステータス

	/// <summary>
	/// Both children are found by name in OnUpdateFirstRun and only one is shown at a time. The
	/// cost/total-power block belongs to the overview, and the From/To icons appear while a slot's
	/// list is open.
	/// </summary>
	public GameObject _GoFromTo;
	public GameObject _GoCostTotalPower;

	/// <summary>
	/// Last threshold computed by GetCostOver. OpenScrollList hands the same value to the icon list
	/// through SetCostOver.
	/// </summary>
	int _CostOver;

	/// <summary>
	/// During the tutorial this holds the first unequipped hammer icon that OpenScrollList finds.
	/// It is reset to null after a successful change so it can be found again.
	/// </summary>
	public parts_equip_icon tuDetailEquipIcon;
	/// <summary>
	/// Set after a successful change during the tutorial. It keeps OnUpdateFirstRun from loading
	/// the tutorial scene again and triggers the re-registration of "btnDetail".
	/// </summary>
	public bool isTuSecondEquipChange;
	UIButton btnSkill;

	/// <summary>
	/// Holds the ShallowCopy results of the user's equipment records, rebuilt on each first run.
	/// FailEquipChangeApi writes them back into the current user data.
	/// </summary>
	public List<TUserEquip> _TUserEquipList = new List<TUserEquip>();

	/// <summary>
	/// A long press opens the detail dialog for the icon's equipment. While any tutorial is active
	/// it does nothing.
	/// </summary>
	public void OnLongClickEquip(parts_equip_icon aPartsEquipIcon){
		if( TutorialManager.IsTutorial() ) return;
		DialogManager.OpenEquipDetail(aPartsEquipIcon._TUserEquip, false);
	}

	/// <summary>
	/// Registers both click handlers through the static setters on
	/// parts_icon&lt;parts_equip_icon&gt;, then hides the From and To icons. For each slot it
	/// either hides the slot icon and labels when the slot holds its empty id, or fills them from
	/// the equipped record.
	/// </summary>
	void InitEquipIcon(){
		parts_icon<parts_equip_icon>.SetOnLongClick(OnLongClickEquip);
		parts_icon<parts_equip_icon>.SetOnClick(OnClickEquip);

		_PartsEquipChangeLeft._PartsEquipIconFrom.SetActiveTransition(false);
		_PartsEquipChangeLeft._PartsEquipIconTo.SetActiveTransition(false);

		// The main slot counts as empty when equip_id equals this fixed id rather than an eEmptyId
		// value. OpenScrollList uses the same comparison for main.
		if(UserDataManager.equipMain.equip_id == 10000000) {
			_PartsEquipChangeRight._PartsEquipIconMain.SetActiveTransition(false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_main"].gameObject.SetActive(false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_main_skill"].gameObject.SetActive(false);
			_PartsEquipChangeRight._UILabelDic["lbl_val_skill_lv_main"].gameObject.SetActive(false);
		} else {
			_PartsEquipChangeRight._PartsEquipIconMain.SetActiveTransition(true);
			_PartsEquipChangeRight._PartsEquipIconMain.SetTUserEquip(UserDataManager.equipMain, false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_main"].gameObject.SetActive(true);
			_PartsEquipChangeRight._UILabelDic["lbl_name_main_skill"].gameObject.SetActive(true);
			_PartsEquipChangeRight._UILabelDic["lbl_val_skill_lv_main"].gameObject.SetActive(true);
			_PartsEquipChangeRight._UILabelDic["lbl_name_main"].text = UserDataManager.equipMain.Equip.name;
			_PartsEquipChangeRight._UILabelDic["lbl_name_main_skill"].text = UserDataManager.equipMain.GetActiveSkill().name;
			// The skill level shown is the first entry of GetEquipSlotListAll, so an equipped main
			// weapon needs at least one entry there.
			_PartsEquipChangeRight._UILabelDic["lbl_val_skill_lv_main"].text = UserDataManager.equipMain.GetEquipSlotListAll()[0].lv.ToString();
		}
		if(UserDataManager.equipSub.equip_id == (int)TUserEquip.eEmptyId.SUB) {
			_PartsEquipChangeRight._PartsEquipIconSub.SetActiveTransition(false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_sub"].gameObject.SetActive(false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_sub_skill"].gameObject.SetActive(false);
			_PartsEquipChangeRight._UILabelDic["lbl_val_skill_lv_sub"].gameObject.SetActive(false);
		} else {
			_PartsEquipChangeRight._PartsEquipIconSub.SetActiveTransition(true);
			_PartsEquipChangeRight._PartsEquipIconSub.SetTUserEquip(UserDataManager.equipSub, false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_sub"].gameObject.SetActive(true);
			_PartsEquipChangeRight._UILabelDic["lbl_name_sub_skill"].gameObject.SetActive(true);
			_PartsEquipChangeRight._UILabelDic["lbl_val_skill_lv_sub"].gameObject.SetActive(true);
			_PartsEquipChangeRight._UILabelDic["lbl_name_sub"].text = UserDataManager.equipSub.Equip.name;
			_PartsEquipChangeRight._UILabelDic["lbl_name_sub_skill"].text = UserDataManager.equipSub.GetActiveSkill().name;
			_PartsEquipChangeRight._UILabelDic["lbl_val_skill_lv_sub"].text = UserDataManager.equipSub.GetEquipSlotListAll()[0].lv.ToString();
		}
		// Head and body show only a name label and have no skill labels.
		if(UserDataManager.equipHead.equip_id == (int)TUserEquip.eEmptyId.HEAD) {
			_PartsEquipChangeRight._PartsEquipIconHead.SetActiveTransition(false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_head"].gameObject.SetActive(false);
			
		} else {
			_PartsEquipChangeRight._PartsEquipIconHead.SetActiveTransition(true);
			_PartsEquipChangeRight._PartsEquipIconHead.SetTUserEquip(UserDataManager.equipHead, false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_head"].gameObject.SetActive(true);
			_PartsEquipChangeRight._UILabelDic["lbl_name_head"].text = UserDataManager.equipHead.Equip.name;
		}

		if(UserDataManager.equipBody.equip_id == (int)TUserEquip.eEmptyId.BODY) {
			_PartsEquipChangeRight._PartsEquipIconBody.SetActiveTransition(false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_body"].gameObject.SetActive(false);
		} else {
			_PartsEquipChangeRight._PartsEquipIconBody.SetActiveTransition(true);
			_PartsEquipChangeRight._PartsEquipIconBody.SetTUserEquip(UserDataManager.equipBody, false);
			_PartsEquipChangeRight._UILabelDic["lbl_name_body"].gameObject.SetActive(true);
			_PartsEquipChangeRight._UILabelDic["lbl_name_body"].text = UserDataManager.equipBody.Equip.name;
		}
		
	}

	/// <summary>
	/// Fills the overview's cost label as "used/max", and the total power from UserDataManager.
	/// </summary>
	void SetCostTotalPower(){
		_PartsEquipChangeLeft._UILabelDic["lbl_cost_val"].text = GetCostLabel();
		_PartsEquipChangeLeft._UILabelDic["lbl_total_power_val"].text = UserDataManager.instance._TotalStatus.ToString();
	}

	/// <summary>
	/// Adds up the cost of every entry in equipList and pairs the sum with the maximum cost for the
	/// player's level. Example: costs 12, 8, 5 and 5 with a maximum of 40 give "30/40".
	/// </summary>
	string GetCostLabel(){
		int cost = 0;
		for(int i = 0; i < UserDataManager.equipList.Count; i++){
			cost += UserDataManager.equipList[i].Equip.cost;
		}
		int costMax = DatabaseHelper.GetUserParamsByLevel(UserDataManager.instance._Level).cost;
		return cost.ToString() + "/" + costMax.ToString();
	}
	/// <summary>
	/// Projects the total cost if the selected slot's item were replaced by aMEquipAfter. It relies
	/// on equipList being ordered main, sub, head, body at indices 0 to 3.
	/// </summary>
	string GetCostLabelAfter(MEquip aMEquipAfter, EquipPosition aEquipPosition){
		int cost = 0;
		int costBefore = 0;
		for(int i = 0; i < UserDataManager.equipList.Count; i++){
			cost += UserDataManager.equipList[i].Equip.cost;
		}
		costBefore = cost;

		// For any other position nothing is subtracted, so the new item's cost is simply added on
		// top of the current total.
		switch(aEquipPosition){
		case EquipPosition.main: cost -= UserDataManager.equipList[0].Equip.cost; break;
		case EquipPosition.sub: cost -= UserDataManager.equipList[1].Equip.cost; break;
		case EquipPosition.head: cost -= UserDataManager.equipList[2].Equip.cost; break;
		case EquipPosition.body: cost -= UserDataManager.equipList[3].Equip.cost; break;
		}
		cost += aMEquipAfter.cost;
		int costMax = DatabaseHelper.GetUserParamsByLevel(UserDataManager.instance._Level).cost;

		// Example: total 30, main costs 12, the candidate costs 15, which gives 33. A higher total
		// is wrapped in _ColorPlus, a lower one in _ColorMinus, and an equal one stays plain. The
		// "[ffffff]" tag sets the "/max" part back to white in the label's color markup.
		if(cost == costBefore)
			return cost.ToString() + "/" + costMax.ToString();
		else if(cost > costBefore)
			return "[" + SingletonMonoBehaviour<TownUIManager>.instance._ColorPlus.ToHex() + "]" + cost.ToString() + "[ffffff]/" + costMax.ToString();
		else
			return "[" + SingletonMonoBehaviour<TownUIManager>.instance._ColorMinus.ToHex() + "]" + cost.ToString() + "[ffffff]/" + costMax.ToString();
	}

	 /// <summary>
	 /// Filter and sort state for each slot is static, so every instance shares it and reopening a
	 /// slot's list restores the last choice. Sort modes start at the enum's default value, and
	 /// each filter starts at its slot's "all" value.
	 /// </summary>
	 static private FilterSortAlgorithms.EquipSortMode mainSortMode;
	 static private FilterSortAlgorithms.EquipSortMode subSortMode;
	 static private FilterSortAlgorithms.EquipSortMode bodySortMode;
	 static private FilterSortAlgorithms.EquipSortMode headSortMode;

	 static private FilterSortAlgorithms.EquipFilterMode mainFilterMode = FilterSortAlgorithms.EquipFilterMode.WEAPON_ALL;
	 static private bool mainSortDescending = true;

	 static private FilterSortAlgorithms.EquipFilterMode subFilterMode = FilterSortAlgorithms.EquipFilterMode.WEAPON_ALL;
	 static private bool subSortDescending = true;

	 static private FilterSortAlgorithms.EquipFilterMode bodyFilterMode = FilterSortAlgorithms.EquipFilterMode.BODY_ALL;
	 static private bool bodySortDescending = true;

	 static private FilterSortAlgorithms.EquipFilterMode headFilterMode = FilterSortAlgorithms.EquipFilterMode.HEAD_ALL;
	 static private bool headSortDescending = true;

	/// <summary>
	/// Copies the selected slot's saved filter and sort into the filter/sort part. Main and sub
	/// share the weapon filter dialog type but keep separate saved values.
	/// </summary>
	void SetFilterSortType(){		
		switch(_EquipPositionSelected){
		case EquipPosition.main:
			_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Weapon;
			_PartsEquipIconList._PartsFilterSort.filter1Value = (int)mainFilterMode;
			_PartsEquipIconList._PartsFilterSort.sortValue = (int)mainSortMode;
			_PartsEquipIconList._PartsFilterSort.sortDescending = mainSortDescending;
			break;
		case EquipPosition.sub:
			_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Weapon;
			_PartsEquipIconList._PartsFilterSort.filter1Value = (int)subFilterMode;
			_PartsEquipIconList._PartsFilterSort.sortValue = (int)subSortMode;
			_PartsEquipIconList._PartsFilterSort.sortDescending = subSortDescending;
			break;
		case EquipPosition.body:
			_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Body;
			_PartsEquipIconList._PartsFilterSort.filter1Value = (int)bodyFilterMode;
			_PartsEquipIconList._PartsFilterSort.sortValue = (int)bodySortMode;
			_PartsEquipIconList._PartsFilterSort.sortDescending = bodySortDescending;
			break;
		case EquipPosition.head:
			_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Head;
			_PartsEquipIconList._PartsFilterSort.filter1Value = (int)headFilterMode;
			_PartsEquipIconList._PartsFilterSort.sortValue = (int)headSortMode;
			_PartsEquipIconList._PartsFilterSort.sortDescending = headSortDescending;
			break;
		}
	}
	
	/// <summary>
	/// Hides the list and registers two callbacks. Both clear the selection highlight and close the
	/// small description popup, so no highlight or popup is left over after the list refreshes or
	/// its filter changes.
	/// </summary>
	void InitScrollList(){
		if(!_PartsEquipIconList){
			_PartsEquipIconList = this.GetParts<parts_equip_icon_list>("parts_equip_icon_list");
		}
		
		_PartsEquipIconList.SetActiveTransition(false);
		
		_PartsEquipIconList.SetOnUpdateList(
			() => {
				_PartsSelectIconEquip.Dispose();
				_PartsEquipSmallDescription.Close();
			}
		);

		// The reverse of SetFilterSortType: whatever the part now holds is saved into the selected
		// slot's static fields, so the next OpenScrollList for that slot restores it.
		_PartsEquipIconList.SetOnChangeFilterSort(
			() => {
			switch(_EquipPositionSelected){
			case EquipPosition.main:
				mainFilterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsEquipIconList._PartsFilterSort.filter1Value;
				mainSortMode = (FilterSortAlgorithms.EquipSortMode)_PartsEquipIconList._PartsFilterSort.sortValue;
				mainSortDescending = _PartsEquipIconList._PartsFilterSort.sortDescending ;
				break;
			case EquipPosition.sub:
				subFilterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsEquipIconList._PartsFilterSort.filter1Value;
				subSortMode = (FilterSortAlgorithms.EquipSortMode)_PartsEquipIconList._PartsFilterSort.sortValue;
				subSortDescending = _PartsEquipIconList._PartsFilterSort.sortDescending ;
				break;
			case EquipPosition.head:
				headFilterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsEquipIconList._PartsFilterSort.filter1Value;
				headSortMode = (FilterSortAlgorithms.EquipSortMode)_PartsEquipIconList._PartsFilterSort.sortValue;
				headSortDescending = _PartsEquipIconList._PartsFilterSort.sortDescending ;
				break;
			case EquipPosition.body:
				bodyFilterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsEquipIconList._PartsFilterSort.filter1Value;
				bodySortMode = (FilterSortAlgorithms.EquipSortMode)_PartsEquipIconList._PartsFilterSort.sortValue;
				bodySortDescending = _PartsEquipIconList._PartsFilterSort.sortDescending ;
				break;
			}
				
				_PartsSelectIconEquip.Dispose();
				_PartsEquipSmallDescription.Close();
			}
			);
	}
	 
	/// <summary>
	/// Shows the two averages from GetBattleParamAverage on the overview's status plate.
	/// </summary>
	void SetStatusPlate(){
		BattleParam p1, p2;
		UserDataManager.instance.GetBattleParamAverage(out p1, out p2);

		_PartsEquipChangeLeft._PartsAllEquipStatusPlate.SetBattleParam(p1, p2);
	}

	/// <summary>
	/// Each button records its slot before calling OpenScrollList, because OpenScrollList and
	/// everything it calls branch on _EquipPositionSelected.
	/// </summary>
	void SetEquipPositionButton(){
		_PartsEquipChangeRight._UIButtonDic["btn_head"].SetOnClick(
			() => {
				_EquipPositionSelected = EquipPosition.head;
				OpenScrollList();
				_PartsEquipChangeLeft.SetActiveTransition(true);
			}
		);
		_PartsEquipChangeRight._UIButtonDic["btn_body"].SetOnClick(
			() => {
				_EquipPositionSelected = EquipPosition.body;
				OpenScrollList();
				_PartsEquipChangeLeft.SetActiveTransition(true);
			}
		);
		_PartsEquipChangeRight._UIButtonDic["btn_main"].SetOnClick(
			() => {
				_EquipPositionSelected = EquipPosition.main;
				OpenScrollList();
				_PartsEquipChangeLeft.SetActiveTransition(true);
			}
		);
		_PartsEquipChangeRight._UIButtonDic["btn_sub"].SetOnClick(
			() => {
				_EquipPositionSelected = EquipPosition.sub;
				OpenScrollList();
				_PartsEquipChangeLeft.SetActiveTransition(true);
			}
		);
	}

	#region LogicMain

		/// <summary>
		/// Puts the screen into its overview state. OpenScrollList also installs it as the
		/// back-button action, so it runs again on every return from a slot list and must leave the
		/// UI fully reset each time. The parts must be fetched before InitEquipIcon and the other
		/// setup calls that use them.
		/// </summary>
		protected override void OnUpdateFirstRun(){
			base.OnUpdateFirstRun();

			_PartsEquipChangeRight = this.GetParts<parts_equip_change_right>("parts_equip_change_right");
			_PartsEquipChangeRight.gameObject.SetActive(false);
			_PartsEquipChangeRight.SetActiveTransition(true);

			_PartsEquipChangeLeft = this.GetParts<parts_equip_change_left>("parts_equip_change_left");
			_PartsEquipChangeLeft.gameObject.SetActive(false);
			_PartsEquipChangeLeft._PartsEquipIconEmptyTo.SetActive(true);

			_PartsEquipChangeLeft.SetActiveTransition(true);

			// Transform.Find returns null for a missing child, so reading .gameObject would throw
			// here if the child name is absent.
			_GoFromTo = _PartsEquipChangeLeft.transform.Find("equip_icon_from_to").gameObject;
			_GoFromTo.SetActive(false);
			_GoCostTotalPower = _PartsEquipChangeLeft.transform.Find("cost_total_power").gameObject;

			_PartsEquipChangeLeft._UISpriteDic["spr_name_bg"].gameObject.SetActive(false);
			
			InitEquipIcon();
			SetCostTotalPower();
			InitScrollList();
			SetEquipPositionButton();

			// A fresh snapshot of the equipment records is taken on every run, so
			// FailEquipChangeApi restores the state as of the last time this screen was reset.
			TUserEquip[] userEquipArray = UserDataManager.instance._UserDataCur.t_user_equip;
			_TUserEquipList.Clear();
			for(int i = 0; i < userEquipArray.Length; i++){
				_TUserEquipList.Add((TUserEquip)userEquipArray[i].ShallowCopy());
			}

			SetStatusPlate();

			// The small description and the select-icon parts are looked up only when no reference
			// is assigned yet.
			if(!_PartsEquipSmallDescription){
				_PartsEquipSmallDescription = this.GetParts<parts_equip_small_description>("parts_equip_small_description");
			}

			if(!_PartsSelectIconEquip){
				_PartsSelectIconEquip = this.GetParts<parts_select_icon>("parts_select_icon");
			}
			_PartsSelectIconEquip.SetActiveTransition(false);
			_PartsSelectIconEquip.Dispose();

			// Clearing the To record keeps OnClickEquip's "already selected" check from matching a
			// choice left over from an earlier slot.
			_PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip = null;
			
			_PartsEquipSmallDescription.SetActiveTransition(false);
			
			_GoCostTotalPower.gameObject.SetActive(true);
			_GoFromTo.gameObject.SetActive(false);

			// The exec button stays hidden on the overview. OpenScrollList shows it for sub, head
			// and body, and OnClickEquip shows it for main.
			SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();

			_PartsEquipChangeRight._UIButtonDic["btn_skill"].SetOnClick( 
				() => {
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
					DialogManager.OpenSkillList(
						() => {
							SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
						}
					);
				}
			);

			//TOPに戻るボタン
			SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll(()=>{_PartsEquipChangeRight.OnBackToTown();});

			//装備変更チュートリアルの準備
			if(TutorialManager.CheckTownTutorial(TutorialStep.afterQuest2) && !isTuSecondEquipChange){
				// Tutorial setup runs only at the afterQuest2 town step and only before the first
				// tutorial change has succeeded. The tutorial scene's end callback ends the town
				// tutorial scenario.
				TutorialSceneManager TuSm = SceneManager.LoadAddTutorialScene("tutorial_first_equip_change",
					()=>{ SingletonMonoBehaviour<TutorialTownUIManager>.instance.UITutorialEndScenario(null);}
				);
				if(TuSm != null){
					// After a 0.2 second delay, the tutorial fetches each slot's icon as the first
					// child of its button.
					CoroutineExtensions.WaitThenCallbackRoutine(this, 0.2f,
						()=>{
							UIButton btnMain = _PartsEquipChangeRight._UIButtonDic["btn_main"];
							parts_equip_icon iconMain = btnMain.transform.GetChild(0).GetComponent<parts_equip_icon>();
							UIButton btnSub = _PartsEquipChangeRight._UIButtonDic["btn_sub"];
							parts_equip_icon iconSub = btnSub.transform.GetChild(0).GetComponent<parts_equip_icon>();
							UIButton btnHead = _PartsEquipChangeRight._UIButtonDic["btn_head"];
							parts_equip_icon iconHead = btnHead.transform.GetChild(0).GetComponent<parts_equip_icon>();
							UIButton btnBody = _PartsEquipChangeRight._UIButtonDic["btn_body"];
							parts_equip_icon iconBody = btnBody.transform.GetChild(0).GetComponent<parts_equip_icon>();
							UIButton btnFilter = _PartsEquipIconList._PartsFilterSort._UIButtonDic["btn_filter_1"];
							UIButton btnSort = _PartsEquipIconList._PartsFilterSort._UIButtonDic["btn_sort"];
							UIButton btnSortDirection = _PartsEquipIconList._PartsFilterSort._UIButtonDic["btn_sort_direction"];

							_PartsEquipChangeRight.isTuFadeStop = true;
							_PartsEquipChangeRight.camera.enabled = false;	//カメラFadeForが死ぬのでカメラ切る。
							// Head, body and skill colliders are turned off, so only main and sub
							// stay reachable until "endTutorial" runs.
							btnHead.GetComponent<BoxCollider>().enabled = false;
							btnBody.GetComponent<BoxCollider>().enabled = false;
							iconHead._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = false;
							iconBody._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = false;
							BoxCollider colSkillBtn = _PartsEquipChangeRight._UIButtonDic["btn_skill"].GetComponent<BoxCollider>();
							colSkillBtn.enabled = false;

							//辞書にオブジェクトを登録
							TuSm.AddInstanceDistionary("btnMain", iconMain._UIButtonDic["btn_coll"]);
							// The tutorial scene is given the main and sub icon hit areas and the
							// town exec button under fixed keys.
							TuSm.AddInstanceDistionary("btnSub", iconSub._UIButtonDic["btn_coll"]);
							TuSm.AddInstanceDistionary("btnRun", SingletonMonoBehaviour<TownUIManager>.instance._UIButtonExec);
							
							//辞書に関数を登録
							TuSm.AddActionDistionary("cameraOn", ()=>{ _PartsEquipChangeRight.camera.enabled = true;_PartsEquipChangeRight.isTuFadeStop = false;});
							// "iconMainEnabled" and "iconSubEnabled" make exactly one of the main
							// and sub slots clickable, on both the button and the icon's collider.
							TuSm.AddActionDistionary("iconMainEnabled",
								()=>{
									btnMain.GetComponent<BoxCollider>().enabled = true;
									btnSub.GetComponent<BoxCollider>().enabled = false;

									iconMain._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = true;
									iconSub._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = false;
								}
							);
							// "waitGuid" is added as an empty action only once
							// _PartsEquipChangeRight.isSetTuWaitGuid turns true, so its presence
							// in the dictionary is what changes.
							CoroutineExtensions.WaitThenCallbackRoutine( this, ()=>{ return _PartsEquipChangeRight.isSetTuWaitGuid;}, ()=>{ TuSm.AddActionDistionary("waitGuid", ()=>{}); });

							TuSm.AddActionDistionary("iconSubEnabled",
								()=>{
									btnMain.GetComponent<BoxCollider>().enabled = false;
									btnSub.GetComponent<BoxCollider>().enabled = true;

									iconMain._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = false;
									iconSub._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = true;
								}
							);

							// "enableExecBtn" wires the exec button to OnClickChange, and
							// "disableExecBtn" switches it to the half-alpha look.
							TuSm.AddActionDistionary("enableExecBtn", ()=>{SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("変更する", OnClickChange);});
							TuSm.AddActionDistionary("disableExecBtn", ()=>{ SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton("変更する");});
							// This needs tuDetailEquipIcon to be set, which happens in
							// OpenScrollList while the tutorial is active.
							TuSm.AddActionDistionary("disableDetailBtn", ()=> {tuDetailEquipIcon._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = false;});
							// Turns back on every collider this setup turned off, plus the hit
							// area of each icon currently in the list, which OpenScrollList turned
							// off during the tutorial.
							TuSm.AddActionDistionary("endTutorial",
								()=>{
									btnMain.GetComponent<BoxCollider>().enabled = true;
									btnSub.GetComponent<BoxCollider>().enabled = true;
									btnHead.GetComponent<BoxCollider>().enabled = true;
									btnBody.GetComponent<BoxCollider>().enabled = true;
									iconMain._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = true;
									iconSub._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = true;
									iconHead._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = true;
									iconBody._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = true;
									btnFilter.GetComponent<BoxCollider>().enabled = true;
									btnSort.GetComponent<BoxCollider>().enabled = true;
									btnSortDirection.GetComponent<BoxCollider>().enabled = true;
									colSkillBtn.enabled = true;
									foreach(parts_equip_icon _Icon in _PartsEquipIconList._NewScrollController._ActiveList){
										_Icon._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = true;
									}
								}
							);
							// "btnDetail" is registered once the hammer icon has been found. The
							// second wait fires after a tutorial change followed by a new find,
							// and swaps in the new icon by deleting the old entry before adding.
							CoroutineExtensions.WaitThenCallbackRoutine( this,
							   ()=>{ return tuDetailEquipIcon != null;},
							   ()=>{ TuSm.AddInstanceDistionary("btnDetail", tuDetailEquipIcon._UIButtonDic["btn_coll"]); }
							);
							
							CoroutineExtensions.WaitThenCallbackRoutine( this,
							   ()=>{ return tuDetailEquipIcon != null && isTuSecondEquipChange;},
							   ()=>{ TuSm.DeleteInstanceDistionary("btnDetail"); TuSm.AddInstanceDistionary("btnDetail", tuDetailEquipIcon._UIButtonDic["btn_coll"]); }
							);
							// Scrolling and the filter, sort and direction buttons are locked for
							// the tutorial until "endTutorial" runs.
							_PartsEquipIconList._NewScrollControllerDic["scr_icon"]._UIScrollView.enabled = false;
							btnFilter.GetComponent<BoxCollider>().enabled = false;
							btnSort.GetComponent<BoxCollider>().enabled = false;
							btnSortDirection.GetComponent<BoxCollider>().enabled = false;
						}
					);
				}
			}
		}

		/// <summary>
		/// Hides the shared exec button whenever this screen is disabled, so it does not stay on
		/// other screens.
		/// </summary>
		protected override void OnDisableRun(){
			base.OnDisableRun();
			SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
		}

		/// <summary>
		/// Clears the To choice: it drops the highlight, shows the empty placeholder and resets the
		/// To params to the From icon's equipment. The plate then shows From against From, and the
		/// cost label goes back to the unprojected total.
		/// </summary>
		void Unselect(){
			_PartsSelectIconEquip.Dispose();
			_PartsEquipChangeLeft._PartsEquipIconTo.SetActiveTransition(false);
			_PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip = null;
			_PartsEquipChangeLeft._PartsEquipIconEmptyTo.SetActive(true);

			// This reads the From icon's record, so that icon must already hold a TUserEquip when
			// this runs.
			_BattleParamTo = _PartsEquipChangeLeft._PartsEquipIconFrom._TUserEquip.GetEquipParams(0);
			_BattleParamToJewel = _PartsEquipChangeLeft._PartsEquipIconFrom._TUserEquip.GetEquipParamsJewel();

			_PartsEquipChangeLeft._PartsAllEquipStatusPlate.SetBattleParam(_BattleParamFrom, _BattleParamFrom, _BattleParamFromJewel, _BattleParamFromJewel);
			
			_PartsEquipChangeLeft._UILabelDic["lbl_cost_diff_val"].text = GetCostLabel();

			// Only main hides the exec button. For sub, head and body, OnClickChange assigns the
			// empty placeholder when the To icon is inactive, so the button stays available.
			if(_EquipPositionSelected == EquipPosition.main)
				SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
		}
		
		/// <summary>
		/// Slot icons, identified by GameObject name, only choose a slot and open the list. For
		/// list icons the checks run in order: toggle the popup, ignore non-scroll icons, deselect
		/// on items equipped in a regular slot, highlight-but-deselect on half-alpha icons, ignore
		/// cost-over items, toggle off a repeated pick, and otherwise select.
		/// </summary>
		public void OnClickEquip(parts_equip_icon aPartsEquipIcon){
			// 装備アイコンが、今装備済みだった場合
			if(aPartsEquipIcon.name == "parts_equip_icon_main") {
				_EquipPositionSelected = EquipPosition.main;
				_PartsEquipChangeLeft.SetActiveTransition(true);
				OpenScrollList();
				return;
			}
			else if(aPartsEquipIcon.name == "parts_equip_icon_sub") {
				_EquipPositionSelected = EquipPosition.sub;
				_PartsEquipChangeLeft.SetActiveTransition(true);
				OpenScrollList();
				return;
			}
			else if(aPartsEquipIcon.name == "parts_equip_icon_body") {
				_EquipPositionSelected = EquipPosition.body;
				_PartsEquipChangeLeft.SetActiveTransition(true);
				OpenScrollList();
				return;
			}
			else if(aPartsEquipIcon.name == "parts_equip_icon_head") {
				_EquipPositionSelected = EquipPosition.head;
				_PartsEquipChangeLeft.SetActiveTransition(true);
				OpenScrollList();
				return;
			}
			
			// The popup toggles for every non-slot icon, including the ones rejected below.
			aPartsEquipIcon.TogglePopUp(_PartsEquipSmallDescription);

			if(!aPartsEquipIcon._IsScrollElement) return;

			// Items already in a regular slot cannot be picked. Unequipped items and items in the
			// dress positions pass this check.
			if(aPartsEquipIcon._TUserEquip.position_id != (int)EquipPosition.not_equiped && aPartsEquipIcon._TUserEquip.position_id != (int)EquipPosition.dressHead && aPartsEquipIcon._TUserEquip.position_id != (int)EquipPosition.dressBody) {
				Unselect();
				return;
			}

			// An icon at exactly 0.5 alpha gets the highlight, but the To choice is cleared.
			if(aPartsEquipIcon._Alpha == 0.5f){
				_PartsSelectIconEquip.SetSelect(aPartsEquipIcon);
				Unselect();
				return;
			}
			//コストオーバーしてる場合は何もしない
			EquipIconData data = (EquipIconData)aPartsEquipIcon._Obj;
			if(data._CostOver){
				return;
			}
			//既に選ばれてる場合
			if(data._TUserEquip == _PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip
			   && _PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip != null)
			{
				// Clicking the current choice again deselects it. The null check keeps a null To
				// record from matching.
				Unselect();
				return;
			}
			// Main shows the exec button only once a choice exists. The other slots already got it
			// in OpenScrollList.
			if(_EquipPositionSelected == EquipPosition.main)
				SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("変更する", OnClickChange);

			_PartsSelectIconEquip.SetSelect(aPartsEquipIcon);
			_PartsEquipChangeLeft._PartsEquipIconTo.SetActiveTransition(true);
			_PartsEquipChangeLeft._PartsEquipIconTo.SetTUserEquip(((EquipIconData)aPartsEquipIcon._Obj)._TUserEquip, false);
			_PartsEquipChangeLeft._PartsEquipIconEmptyTo.SetActive(false);

			// The To params come from the new choice and are compared with the stored From params
			// on the plate.
			_BattleParamTo = _PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip.GetEquipParams(0);
			_BattleParamToJewel = _PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip.GetEquipParamsJewel();
			
			_PartsEquipChangeLeft._PartsAllEquipStatusPlate.SetBattleParam(_BattleParamFrom, _BattleParamTo, _BattleParamFromJewel, _BattleParamToJewel);
			_PartsEquipChangeLeft._UILabelDic["lbl_name"].text = _PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip.Equip.name;
			// Example: if the candidate costs more than the current slot item, the label shows the
			// higher total in the plus color.
			_PartsEquipChangeLeft._UILabelDic["lbl_cost_diff_val"].text = GetCostLabelAfter(_PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip.Equip, _EquipPositionSelected);
		}

		/// <summary>
		/// Writes the choice into the selected slot, then sends all six slot record ids, including
		/// the two dress slots this screen never changes. The blocker is set before the request and
		/// cleared on both the success and the failure path.
		/// </summary>
		public void OnClickChange(){
			switch(_EquipPositionSelected){
			case EquipPosition.main:
				if(_PartsEquipChangeLeft._PartsEquipIconTo.gameObject.activeSelf){
					UserDataManager.equipMain = _PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip;
				}else{
					// Main has no empty fallback, so without a choice it returns before any sound,
					// blocker or request.
					return;
				}
				break;
			case EquipPosition.sub: 
				if(_PartsEquipChangeLeft._PartsEquipIconTo.gameObject.activeSelf){
					UserDataManager.equipSub = _PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip;
				}else{
					UserDataManager.equipSub = TUserEquip.emptySub;
				}
				break;
			case EquipPosition.head:
				if(_PartsEquipChangeLeft._PartsEquipIconTo.gameObject.activeSelf){
					UserDataManager.equipHead = _PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip;
				}else{
					UserDataManager.equipHead = TUserEquip.emptyHead;
				}
				break;
			case EquipPosition.body:
				if(_PartsEquipChangeLeft._PartsEquipIconTo.gameObject.activeSelf){
					UserDataManager.equipBody = _PartsEquipChangeLeft._PartsEquipIconTo._TUserEquip;
				}else{
					UserDataManager.equipBody = TUserEquip.emptyBody;
				}
				break;
			}

			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
			
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, true);

			var apiEquipChange = new ApiEquipChange();
			// The request sends each slot's id field, not the equip_id used for the empty checks.
			apiEquipChange.SendRequest(UserDataManager.equipMain.id, UserDataManager.equipSub.id, UserDataManager.equipHead.id, UserDataManager.equipBody.id, UserDataManager.equipDressHead.id, UserDataManager.equipDressBody.id,
				() => {
					// On success the local player is reinitialised, and after 0.1 seconds the
					// screen goes back. The tutorial branch first resets tuDetailEquipIcon and
					// sets isTuSecondEquipChange, and passes a different second argument to Back.
					SingletonPhotonMonoBehaviour<TownScene>.instance.CallOnInit(PlayerCharacter.LocalPlayer);
					CoroutineExtensions.WaitThenCallbackRoutine( this, 0.1f,
					   () =>{
							if(TutorialManager.IsTutorial()){
								tuDetailEquipIcon = null;
								isTuSecondEquipChange = true;
								SingletonMonoBehaviour<TownUIManager>.instance.Back(false, true);
							}else{
								SingletonMonoBehaviour<TownUIManager>.instance.Back(false, false);
							}
							SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, false);}
					);
				},
				() => {
					// On failure the blocker is cleared, and the dialog's only button closes it
					// and loads the title scene.
					SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, false);									

					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
					DialogManager.OpenDialogOneButton("通信エラー", "通信に失敗しました。\nタイトルに戻ります。", "OK", 
						   () => {
								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
								DialogManager.Close(); 
								SceneManager.LoadTitleScene(); }
					);
			});			
		}

		/// <summary>
		/// Switches the left panel to From/To mode for _EquipPositionSelected. The slot's saved
		/// filter and sort go into the part before ResetFilterSort is called, and the back button
		/// is overridden to rerun OnUpdateFirstRun.
		/// </summary>
		void OpenScrollList(){
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);

			SetFilterSortType();
			_PartsEquipIconList.ResetFilterSort();
			// 右側のUIをoffにし、ボタンを押せないように
			_PartsEquipChangeRight.SetActiveTransition(false);
			// アイコンが並んでいたところを
			_GoCostTotalPower.gameObject.SetActive(false);
			// アイコン・Fromアイコン・Toアイコンに変更
			_GoFromTo.gameObject.SetActive(true);
			
			// The To icon is hidden at the start, so OnClickChange sees no choice until
			// OnClickEquip makes one.
			_PartsEquipChangeLeft._PartsEquipIconTo.SetActiveTransition(false);
			
			//戻るボタンの処理上書き
			SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(
				()=> { OnUpdateFirstRun(); }
			);

			// Shows the From icon only when the slot is not empty. Sub, head and body show the
			// exec button right away, so those slots can be cleared without picking anything.
			switch(_EquipPositionSelected){
				case EquipPosition.main:
					if(UserDataManager.equipMain.equip_id == 10000000)
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetActiveTransition(false);
					else {
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetActiveTransition(true);
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetTUserEquip(UserDataManager.equipMain, false);
					}
				break;
				case EquipPosition.sub: 
					if(UserDataManager.equipSub.equip_id == (int)TUserEquip.eEmptyId.SUB)
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetActiveTransition(false);
					else {
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetActiveTransition(true);
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetTUserEquip(UserDataManager.equipSub, false);
					}
				SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("変更する", OnClickChange);
					break;
				case EquipPosition.head: 
					if(UserDataManager.equipHead.equip_id == (int)TUserEquip.eEmptyId.HEAD)
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetActiveTransition(false);
					else {
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetActiveTransition(true);
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetTUserEquip(UserDataManager.equipHead, false);
					}
				SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("変更する", OnClickChange);
					break;
				case EquipPosition.body: 
					if(UserDataManager.equipBody.equip_id == (int)TUserEquip.eEmptyId.BODY)
						_PartsEquipChangeLeft._PartsEquipIconFrom.gameObject.SetActive(false);
					else {
						_PartsEquipChangeLeft._PartsEquipIconFrom.gameObject.SetActive(true);
						_PartsEquipChangeLeft._PartsEquipIconFrom.SetTUserEquip(UserDataManager.equipBody, false);
					}
				SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("変更する", OnClickChange);
					break;
			}
			// The name label is reset to its prompt text and the cost label to the unprojected
			// total until a pick is made.
			_PartsEquipChangeLeft._PartsEquipIconFrom.SetShowLabel(false);

			_PartsEquipChangeLeft._UISpriteDic["spr_name_bg"].gameObject.SetActive(true);
			_PartsEquipChangeLeft._UILabelDic["lbl_name"].text = "装備を選択して下さい";
			_PartsEquipChangeLeft._UILabelDic["lbl_cost_diff_val"].text = GetCostLabel();

			// The cost-over threshold is computed and passed to the list before UpdateList
			// rebuilds it.
			_PartsEquipIconList.SetCostOver(GetCostOver());
			_PartsEquipIconList.SetActiveTransition(true);
			_PartsEquipIconList.UpdateList();

			// During the tutorial only the first unequipped hammer in the active list stays
			// clickable. This loop must run after UpdateList, because it reads _ActiveList.
			if(TutorialManager.IsTutorial()){
				tuDetailEquipIcon = null;
				foreach(parts_equip_icon _Icon in _PartsEquipIconList._NewScrollController._ActiveList){
					EquipWeaponType type =_Icon._TUserEquip.GetEquipWeaponType();
					if(type == EquipWeaponType.hammer && tuDetailEquipIcon == null && !_Icon._TUserEquip.isEquipped){
						_Icon._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = true;
						tuDetailEquipIcon = _Icon;
					}else{
						_Icon._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = false;
					}
				}
			}
			
			// The From params must be loaded before the plate is filled. The two-argument overload
			// shows them without a comparison.
			SetFromParam();
			_PartsEquipChangeLeft._PartsAllEquipStatusPlate.SetBattleParam(_BattleParamFrom, _BattleParamFromJewel);
		}

		/// <summary>
		/// Loads the From params from the slot's current equipment. To starts equal to From, so
		/// Unselect and an empty comparison show no difference.
		/// </summary>
		void SetFromParam(){
			switch(_EquipPositionSelected){
			case EquipPosition.main:
				_BattleParamFrom = UserDataManager.equipMain.GetEquipParams(0);
				_BattleParamFromJewel = UserDataManager.equipMain.GetEquipParamsJewel();
				break;
			case EquipPosition.sub:
				_BattleParamFrom = UserDataManager.equipSub.GetEquipParams(0);
				_BattleParamFromJewel = UserDataManager.equipSub.GetEquipParamsJewel();
				break;
			case EquipPosition.head:
				_BattleParamFrom = UserDataManager.equipHead.GetEquipParams(0);
				_BattleParamFromJewel = UserDataManager.equipHead.GetEquipParamsJewel();
				break;
			case EquipPosition.body:
				_BattleParamFrom = UserDataManager.equipBody.GetEquipParams(0);
				_BattleParamFromJewel = UserDataManager.equipBody.GetEquipParamsJewel();
				break;
			}
			_BattleParamTo = _BattleParamFrom;
			_BattleParamToJewel = _BattleParamFromJewel;
		}

		/// <summary>
		/// Returns the smallest item cost that would exceed the level's maximum once the other
		/// three slots are counted. Example: maximum 40, total 30, main 12: the other slots make
		/// 18, so 40 - 18 + 1 = 23, and a main weapon costing 23 or more would bring the total past
		/// 40.
		/// </summary>
		int GetCostOver(){
			int cost = 0;
			for(int i = 0; i < UserDataManager.equipList.Count; i++){
				cost += UserDataManager.equipList[i].Equip.cost;
			}
			switch(_EquipPositionSelected){
			case EquipPosition.main: cost -= UserDataManager.equipList[0].Equip.cost; break;
			case EquipPosition.sub:	 cost -= UserDataManager.equipList[1].Equip.cost; break;
			case EquipPosition.head: cost -= UserDataManager.equipList[2].Equip.cost; break;
			case EquipPosition.body: cost -= UserDataManager.equipList[3].Equip.cost; break;
			}

			int costMax = DatabaseHelper.GetUserParamsByLevel(UserDataManager.instance._Level).cost;
			_CostOver = (costMax - cost) + 1;
			return _CostOver;
		}

		/// <summary>
		/// For one specific error code it shows a cost-over dialog. In every case it puts the
		/// snapshot from OnUpdateFirstRun back as the current equipment records.
		/// </summary>
		void FailEquipChangeApi(){
			if(GameApiManager.ERROR_CODE == "4120107"){
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
				DialogManager.OpenDialogOneButton("装備着せ替え", "装備コストオーバーです。", "OK", () => {}, () => {});
			}

			UserDataManager.instance._UserDataCur.t_user_equip = _TUserEquipList.ToArray();
		}
		#endregion
}
