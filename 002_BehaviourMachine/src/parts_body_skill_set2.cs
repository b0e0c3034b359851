/*
 * Runs a skill-set screen as a small state machine driven from UpdateRun. OnUpdateFirstRun queues
 * init, and SkillSetInit then builds the equipment plate list. Each plate entry is given
 * SetStateSkillSelect as a callback, so confirming a slot on a plate queues skillSelect, which
 * swaps the plate list for the skill icon list. The chosen equipment, slot and skill are kept in
 * static fields that parts_skill_weapon_plate also writes. Setting the slot raises a flag that the
 * next UpdateRun consumes to refresh the left panel. The exec button then opens an empty-slot or
 * override dialog, ApiEquipSlot sends the assignment, and on success the plate list is rebuilt; in
 * tutorial mode most buttons and colliders are disabled and buffered so that OnDisableRun can
 * re-enable them.
 */
using UnityEngine;
using System.Collections.Generic;

public class parts_body_skill_set2 : UIParts2
{
	/// <summary>
	/// These are the phases handled by UpdateRun. Each phase is reset to none when handled, so
	/// setting a state queues one piece of work for the next frame; sort, filter and dialog only
	/// reset.
	/// </summary>
	private enum SkillSetState
	{
		none = 0,
		init,
		sort,
		filter,
		skillSelect,
		dialog,
	}

	/// <summary>
	/// Written by OnUpdateFirstRun and SetStateSkillSelect, and read and cleared in UpdateRun.
	/// </summary>
	SkillSetState skillSetState;

	/// <summary>
	/// The filter mode, sort mode and sort direction are static, so they outlast this instance.
	/// They are pushed into the plate list's filter-sort part when it initialises and copied back
	/// whenever its values change.
	/// </summary>
	private static FilterSortAlgorithms.EquipFilterMode filterMode;

	private static FilterSortAlgorithms.EquipSortMode sortMode;

	public parts_filter_sort partsFilterSort;
	private static bool sortDescending = true;

	parts_SkillPlate_Horizon_list partsSkillList;
	parts_SkillSetPlate_Horizon_left partsSkillLeft;

	parts_select_icon selectIcon;



	parts_skill_icon_list partsSkillIconList;

	parts_skill_small_description partsSkillSmallDescription;

	parts_equip_small_description partsEquipSmallDescription;

	public static TUserEquip SELECT_T_USER_EQUIP;

	/// <summary>
	/// Set by the SELECT_T_USER_EQUIP_SLOT setter and cleared by UpdateRun after it refreshes the
	/// left panel, so a slot chosen from another part is shown on this part's next frame.
	/// </summary>
	private static bool chengeSelectEquipSlotFlag;
	private static TUserEquipSlot SELECT_EQUIP_SLOT;
	/// <summary>
	/// Only assignments through this property raise the change flag. Writing SELECT_EQUIP_SLOT
	/// directly, as OnDisableRun does, clears the slot without triggering a refresh.
	/// </summary>
	public static TUserEquipSlot SELECT_T_USER_EQUIP_SLOT { 
		get {
			return SELECT_EQUIP_SLOT;
		}
		set {
			SELECT_EQUIP_SLOT = value;
			chengeSelectEquipSlotFlag = true;
		}
	}

	/// <summary>
	/// Set by OnClickSkill; its skill_id and lv become the payload of both slot requests.
	/// </summary>
	public static TUserSkill SELECT_T_USER_SKILL;

	TutorialSceneManager tutorialSceneManager;


	/// <summary>
	/// These hold the colliders and buttons switched off for the tutorial, so OnDisableRun can turn
	/// them back on for tutorial users.
	/// </summary>
	private List<BoxCollider> tutorialColliderBuff = new List<BoxCollider>();
	private List<UIButton> tutorialUIButtonBuff = new List<UIButton>();

	/// <summary>
	/// Setup is deferred to the first UpdateRun by queueing init rather than calling SkillSetInit
	/// here.
	/// </summary>
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		skillSetState = SkillSetState.init;
	}

	protected override void UpdateRun()
	{
		base.UpdateRun();

		switch (skillSetState) {
		case SkillSetState.none:
			break;
		case SkillSetState.init:
			skillSetState = SkillSetState.none;
			SkillSetInit();
			break;
		case SkillSetState.sort:
			skillSetState = SkillSetState.none;
			break;
		case SkillSetState.filter:
			skillSetState = SkillSetState.none;
			break;
		// Swaps from the plate list to the skill icon list, with filters reset and equipped skills
		// hidden. Icon clicks now reach OnClickSkill, and the back button returns through
		// SetSkillSelectBackButton.
		case SkillSetState.skillSelect:
			selectIcon.Dispose();

			partsSkillIconList.SetActiveTransition(true);
			partsSkillList.SetActiveTransition(false);

			partsSkillIconList.ResetFilterSort();
			partsSkillIconList.SetShowEquippedSkill(false);

			partsSkillIconList.SetUiMode(parts_skill_icon_list.UiMode.skill_set);
			partsSkillIconList.SetAlphaMode(parts_skill_icon_list.AlphaMode.none);

			partsSkillIconList.UpdateList();
			// The click handler is set on the icon type rather than per icon.
			// parts_skill_weapon_plate sets it to its own handler when enabled, so it is
			// re-pointed here.
			parts_skill_icon.SetOnClick(OnClickSkill);
			// The exec button is put through HalfAlphaExecButton until OnClickSkill installs
			// OnClickExecButton.
			TownUIManager.instance.HalfAlphaExecButton("決定");
			TownUIManager.instance.SetBackButton(()=>{
				SetSkillSelectBackButton();
				TownUIManager.instance.HalfAlphaExecButton("決定");
			});

			// Once the icon list has elements, only the icon whose skill_id is 2100084 stays
			// clickable and is registered with the tutorial scene manager; every other icon's
			// button is disabled.
			if(TutorialManager.IsTutorial()){
				this.WaitThenCallbackRoutine(()=>partsSkillIconList._NewScrollController._ActiveList.Count>0,()=>{				
					for (int i = 0; i < partsSkillIconList._NewScrollController._ActiveList.Count ; i++) {
						bool get9900001Skill = false;
						foreach(parts_skill_icon skill in partsSkillIconList._NewScrollController._ActiveList)
						{
							// Within one pass over the list, only the first icon with that id is
							// registered; later matches are disabled like the rest.
							if((!get9900001Skill)&&(skill._TUserSkill.skill_id == 2100084))
							{
								SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary("SetWSetSkillActive",()=>{});
								tutorialSceneManager.AddInstanceDistionary("SelectSetSkill",skill);
								tutorialSceneManager.AddInstanceDistionary("SelectSetSkillButton",skill._UIButtonDic["btn_coll"]);
								get9900001Skill = true;
							} else {
								skill._UIButtonDic["btn_coll"].isEnabled = false;
							}
						}
					}

					partsSkillIconList._NewScrollController.SetScrollCollider(false);
					partsSkillList.newScrollController.SetScrollCollider(false);

					// When the tutorial invokes this action it disables every icon button and
					// buffers it for OnDisableRun to restore.
					tutorialSceneManager.AddActionDistionary("AllSetSkillButtonOff",()=>{
						foreach(parts_skill_icon skill in partsSkillIconList._NewScrollController._ActiveList)
						{
							skill._UIButtonDic["btn_coll"].isEnabled = false;
							tutorialUIButtonBuff.Add(skill._UIButtonDic["btn_coll"]);
						}
					});
				});
			}

			// The state is reset after the work so the switch body runs once per request.
			skillSetState = SkillSetState.none;
			break;
		case SkillSetState.dialog:
			skillSetState = SkillSetState.none;
			break;
		default:
			break;
		}

		// The flag is static, so a slot change made from any plate is consumed here on the next
		// update.
		if (chengeSelectEquipSlotFlag) {
			chengeSelectEquipSlotFlag = false;

			partsSkillLeft.SetBeforSkillIcon(SELECT_T_USER_EQUIP_SLOT);
		}
	}

	/// <summary>
	/// Caches the child parts and builds the plate list. It then shows only the plate list, with
	/// the icon list and both descriptions hidden, and wires callbacks that keep the select marker
	/// and the static filter/sort values in step; tutorial setup follows.
	/// </summary>
	private void SkillSetInit()
	{
		chengeSelectEquipSlotFlag = false;

		TownUIManager.instance.HalfAlphaExecButton("決定");

		// Parts are fetched only when still null, so repeated inits reuse the same instances.
		// Because partsFilterSort is public, an inspector-assigned value is kept.
		if (selectIcon == null) {
			selectIcon = GetParts<parts_select_icon>("parts_select_icon_base");
		}

		if (partsFilterSort == null) {
			partsFilterSort = GetParts<parts_filter_sort>("parts_filter_sort_skill");
		}

		if (partsSkillList == null) {
			partsSkillList = GetParts<parts_SkillPlate_Horizon_list>("parts_SkillPlate_Horizon_list");
		}

		if (partsSkillLeft == null) {
			partsSkillLeft = GetParts<parts_SkillSetPlate_Horizon_left>("parts_SkillSetPlate_Horizon_left");
		}

		if (partsSkillIconList == null) {
			partsSkillIconList = GetParts<parts_skill_icon_list>("parts_skill_icon_list");
		}
		if (partsSkillSmallDescription == null) {
			partsSkillSmallDescription = GetParts<parts_skill_small_description> ("parts_skill_small_description");
		}

		if (partsEquipSmallDescription == null) {
			partsEquipSmallDescription = GetParts<parts_equip_small_description> ("parts_equip_small_description");
		}


		// The actual list build inside runs later, in a coroutine started with Util.WaitFrame,
		// after the visibility changes below.
		InitEquipSelectScrollView();

		partsSkillIconList._UiMode = parts_skill_icon_list.UiMode.skill_set;
		partsSkillIconList.ResetFilterSort();

		selectIcon.Dispose();

		partsSkillIconList.SetActiveTransition(false);
		partsSkillList.SetActiveTransition(true);

		partsSkillSmallDescription.SetActiveTransition(false);
		partsEquipSmallDescription.SetActiveTransition (false);

		chengeSelectEquipSlotFlag = false;

		// Reparenting puts the skill filter-sort part under the plate list, so it follows that
		// list's transform and active state in the hierarchy.
		partsFilterSort.gameObject.transform.parent = partsSkillList.transform;

		partsSkillList.SetOnUpdateList(() => {
			partsSkillList.ResetEquipSelectFlag();

			selectIcon.Dispose();
		});
		// Restoring from the statics here and writing them back in the next callback lets the
		// filter and sort choice survive closing and reopening the screen.
		partsSkillList.SetOnInitFilterSort(() => {
			partsSkillList.partsFilterSort.filter1Value = (int)filterMode;

			partsSkillList.partsFilterSort.sortValue = (int)sortMode;
			partsSkillList.partsFilterSort.sortDescending = sortDescending;
		});

		partsSkillList.SetOnFilterSortValueChanged(() => {
			filterMode = (FilterSortAlgorithms.EquipFilterMode)partsSkillList.partsFilterSort.filter1Value;

			sortMode = (FilterSortAlgorithms.EquipSortMode)partsSkillList.partsFilterSort.sortValue;
			sortDescending = partsSkillList.partsFilterSort.sortDescending;
		});

		partsSkillIconList.SetOnUpdateList(() => {
			selectIcon.Dispose();
		});

		// A filter or sort change in the icon list clears the plate selection and the marker, and
		// sends the exec button back through HalfAlphaExecButton.
		partsSkillIconList.SetOnChangeFilterSort(() => {
			partsSkillList.ResetEquipSelectFlag();

			selectIcon.Dispose();
			partsSkillLeft.SetObject(true);

			TownUIManager.instance.HalfAlphaExecButton("決定");
		});

		partsFilterSort.SetOnValueChanged(() => {
			selectIcon.Dispose();
			partsSkillLeft.SetObject(false);

			TownUIManager.instance.HalfAlphaExecButton("決定");
		});

		// Only at the afterQuest4 town tutorial step: this loads the tutorial scene and disables
		// every filter-sort collider in both lists, buffering each one.
		if(TutorialManager.CheckTownTutorial(TutorialStep.afterQuest4)){
			tutorialSceneManager = SceneManager.LoadAddTutorialScene("tutorial_skill_set", ()=>{
					SingletonMonoBehaviour<TutorialTownUIManager>.instance.UITutorialEndScenario(null);
				});

			if(tutorialSceneManager!=null){
				tutorialSceneManager.AddInstanceDistionary("ExecButton",TownUIManager.instance._UIButtonExec);

				BoxCollider[] colliders = partsFilterSort.gameObject.GetComponentsInChildren<BoxCollider>();
				foreach(BoxCollider collider in colliders){
					collider.enabled = false;
					tutorialColliderBuff.Add(collider);
				}

				BoxCollider[] colliders2 = partsSkillIconList._PartsFilterSort.gameObject.GetComponentsInChildren<BoxCollider>();
				foreach(BoxCollider collider in colliders2){
					collider.enabled = false;
					tutorialColliderBuff.Add(collider);
				}

				// After the plate list has elements, the first plate keeps only its first slot
				// icon whose _MSkillEffect.id is 0 clickable, and registers it as the tutorial
				// target. Every other plate has its equip and skill buttons disabled. The casts
				// expect each list element to be a parts_skill_weapon_plate.
				this.WaitThenCallbackRoutine(()=>partsSkillList.newScrollController._ActiveList.Count>0,()=>{				
					for (int i = 0; i < partsSkillList.newScrollController._ActiveList.Count ; i++) {
						if(i==0)
						{
							parts_skill_weapon_plate tmpWeaponPlate = (parts_skill_weapon_plate)partsSkillList.newScrollController._ActiveList[i];
							tmpWeaponPlate.equipIcon._UIButtonDic["btn_coll"].isEnabled = false;

							bool skillBuff = false;
							foreach(parts_skill_icon skill in tmpWeaponPlate.skillIcons){
								if((!skillBuff)&&(skill._MSkillEffect.id == 0))
								{
									skillBuff = true;
									SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary("WaitSkillSet",()=>{});
									tutorialSceneManager.AddInstanceDistionary("SelectTUserSkill",skill);
									tutorialSceneManager.AddInstanceDistionary("SelectSkillButton",skill._UIButtonDic["btn_coll"]);
								} else {
									skill._UIButtonDic["btn_coll"].isEnabled = false;
								}
							}
						}else {
							parts_skill_weapon_plate tmpWeaponPlate = (parts_skill_weapon_plate)partsSkillList.newScrollController._ActiveList[i];
							tmpWeaponPlate.equipIcon._UIButtonDic["btn_coll"].isEnabled = false;

							foreach(parts_skill_icon skill in tmpWeaponPlate.skillIcons){
								skill._UIButtonDic["btn_coll"].isEnabled = false;
							}
						}
					}

					// Scrolling is turned off in both lists during the tutorial; OnDisableRun
					// turns it back on for tutorial users.
					partsSkillIconList._NewScrollController.SetScrollCollider(false);
					partsSkillList.newScrollController.SetScrollCollider(false);

					tutorialSceneManager.AddActionDistionary("AllSkillButtonOff",()=>{
						foreach(parts_skill_weapon_plate tmpWeaponPlate in partsSkillList.newScrollController._ActiveList)
						{
							tmpWeaponPlate.equipIcon._UIButtonDic["btn_coll"].isEnabled = false;
							tutorialUIButtonBuff.Add(tmpWeaponPlate.equipIcon._UIButtonDic["btn_coll"]);

							foreach(parts_skill_icon skill in tmpWeaponPlate.skillIcons){
								skill._UIButtonDic["btn_coll"].isEnabled = false;
								tutorialUIButtonBuff.Add(skill._UIButtonDic["btn_coll"]);
							}
						}
					});

				});
			}
		}
	}

	/// <summary>
	/// Clears the marker, then in a Util.WaitFrame coroutine builds a new static
	/// T_USER_EQUIP_SELECT_LIST with one TUserEquipSelect per user equipment and hands it to the
	/// plate list. Init calls this, and so does each successful slot request, so the plates reflect
	/// the new slot.
	/// </summary>
	private void InitEquipSelectScrollView()
	{
		selectIcon.Dispose();

		StartCoroutine(Util.WaitFrame(() => {
			partsSkillIconList.Clear();

			// A new list object is created on each call. parts_skill_weapon_plate.OnClickSkill
			// iterates this same static list to mark the selected slot.
			parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST = new List<TUserEquipSelect>();

			foreach (var tUserEquip in UserDataManager.instance._UserDataCur.t_user_equip) {
		
				TUserEquipSelect tUserEquipSelect = new TUserEquipSelect(tUserEquip, selectIcon,SetStateSkillSelect, partsSkillSmallDescription,partsEquipSmallDescription);

				parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST.Add(tUserEquipSelect);
			}

			partsSkillList.SetEquipSkillPlate(parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST, partsFilterSort, selectIcon);
		}));

		return;
	}

	/// <summary>
	/// Only queues the phase; UpdateRun performs the list swap on its next run.
	/// </summary>
	public void SetStateSkillSelect()
	{
		skillSetState = SkillSetState.skillSelect;
	}

	/// <summary>
	/// Undoes the skillSelect swap: it shows the plate list, hides the icon list and left panel,
	/// and re-points the back button to close the town UI.
	/// </summary>
	public void SetSkillSelectBackButton()
	{		
		partsSkillList.ResetEquipSelectFlag();

		partsSkillIconList.SetActiveTransition(false);
		partsSkillList.SetActiveTransition(true);

		partsSkillLeft.SetObject(false);

		TownUIManager.instance.SetBackButton(()=>{
			TownUIManager.instance.Close();
		});
	}

	/// <summary>
	/// Plays a sound, toggles this icon's description popup, moves the select marker and records
	/// the skill. It then shows the skill as the left panel's after icon and arms the exec button
	/// with OnClickExecButton.
	/// </summary>
	public void OnClickSkill(parts_skill_icon aPartsSkillIcon)
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

		aPartsSkillIcon.TogglePopUp(partsSkillSmallDescription);

		selectIcon.SetSelect(aPartsSkillIcon);

		SELECT_T_USER_SKILL = aPartsSkillIcon._TUserSkill;

		partsSkillLeft.SetAfterSkillIcon(SELECT_T_USER_SKILL);

		//決定ボタン
		TownUIManager.instance.SetExecButton("決定", OnClickExecButton);
	}
		
	/// <summary>
	/// An empty slot (Skill null) opens the air-slot dialog, which leads only to SkillSetAirSlot.
	/// An occupied slot opens the override dialog, which is given both SkillSetAirSlot and
	/// SkillSetOverride. In the tutorial, the air-slot dialog's back button is disabled and its set
	/// button is registered.
	/// </summary>
	private void OnClickExecButton()
	{
		if (SELECT_T_USER_EQUIP_SLOT.Skill == null) {
			dialog_body_skillset_AirSlot tmp = DialogManager.OpenSkillSetAirSlot(SELECT_T_USER_SKILL, SkillSetAirSlot, CancelButton);

			if(TutorialManager.IsTutorial()){
				tmp._UIButtonDic["btn_back"].isEnabled = false;
				SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary("WaitConfirmButton",()=>{});
				SingletonMonoBehaviour<TutorialSceneManager>.instance.AddInstanceDistionary("ConfirmButton",tmp._UIButtonDic["btn_set_1"]);
			}
		} else {
			DialogManager.OpenSkillSetOverride(SELECT_T_USER_EQUIP_SLOT, SELECT_T_USER_SKILL, SkillSetAirSlot, SkillSetOverride, CancelButton);
		}

	}

	/// <summary>
	/// Sends the slot assignment with the string flag "false", while SkillSetOverride sends "true".
	/// Input on this object is blocked until a callback runs, and both callbacks release the block.
	/// On failure an error dialog is shown; its OK button closes the town UI and, for tutorial
	/// users, loads the title scene.
	/// </summary>
	private void SkillSetAirSlot()
	{
		TownUIManager.instance.SetBlocker(gameObject, true);
		DialogManager.Close();

		var apiEquipSlot = new ApiEquipSlot();
		apiEquipSlot.SendRequest(
			SELECT_T_USER_EQUIP.id,
			new SetSkillSlotData(
			SELECT_T_USER_EQUIP_SLOT.no,
			SELECT_T_USER_SKILL.skill_id,
			SELECT_T_USER_SKILL.lv),
			"false",
			() => {
				// On success this returns to the plate list, rebuilds it from user data, and opens
				// a confirm dialog for the updated equipment and slot.
				SetSkillSelectBackButton();
				TownUIManager.instance.HalfAlphaExecButton("決定");

				InitEquipSelectScrollView();
				TownUIManager.instance.SetBlocker(gameObject, false);
			dialog_body_skillset_confirm tmpDialog = 	DialogManager.OpenSkillSetComfirm(
					SELECT_T_USER_EQUIP, SELECT_T_USER_EQUIP_SLOT.no,
					()=>{
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
					});

				// When a tutorial scene is loaded, the confirm dialog's yes button is registered
				// so the tutorial can wait on it.
				if(SingletonMonoBehaviour<TutorialSceneManager>.hasInstance){
					parts_dialog_base tmpDialogBase = 	tmpDialog.GetComponentInParent<parts_dialog_base>();

					SingletonMonoBehaviour<TutorialSceneManager>.instance.AddActionDistionary("SetWindowActive",()=>{});
					SingletonMonoBehaviour<TutorialSceneManager>.instance.AddInstanceDistionary("ConfirmButton2",tmpDialogBase._UIButtonDic["btn_yes"]);
				}
				// Reports the assignment with the equipment type as category, plus the equip and
				// skill ids.
				SendTapjoyEvent((int)SELECT_T_USER_EQUIP.GetEquipType(),SELECT_T_USER_EQUIP.equip_id,SELECT_T_USER_SKILL.skill_id);
			},
			() => {
				TownUIManager.instance.SetBlocker(gameObject, false);

				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

				DialogManager.OpenDialogOneButton(

					"ソウルセット",
					"通信エラーが発生しました。",
					"OK",
				()=>{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
					DialogManager.Close();
					TownUIManager.instance.Close();
					if(UserDataManagerBase.t_user.isTutorialUser){
						SceneManager.LoadTitleScene();
					}
				}, null
				);
		});
	}

	/// <summary>
	/// Closes the override dialog and opens a core stone use confirmation. Confirming sends the
	/// request with "true" and, unlike SkillSetAirSlot, sets no blocker. Success and failure are
	/// handled as in SkillSetAirSlot, and cancelling only plays a sound.
	/// </summary>
	private void SkillSetOverride()
	{
		DialogManager.Close();

			DialogManager.OpenCoreStoneUseConfirm(
				1, ()=>{
					DialogManager.Close();

					var apiEquipSlot = new ApiEquipSlot();
					apiEquipSlot.SendRequest(
						SELECT_T_USER_EQUIP.id,
						new SetSkillSlotData(
							SELECT_T_USER_EQUIP_SLOT.no,
							SELECT_T_USER_SKILL.skill_id,
							SELECT_T_USER_SKILL.lv),
						"true",
						() => {
							SetSkillSelectBackButton();
							TownUIManager.instance.HalfAlphaExecButton("決定");

							InitEquipSelectScrollView();

							DialogManager.OpenSkillSetComfirm(SELECT_T_USER_EQUIP, SELECT_T_USER_EQUIP_SLOT.no,
								()=>{
									SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
								});

							SendTapjoyEvent((int)SELECT_T_USER_EQUIP.GetEquipType(),SELECT_T_USER_EQUIP.equip_id,SELECT_T_USER_SKILL.skill_id);

						},
						() => {
							SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
							DialogManager.OpenDialogOneButton(

								"ソウルセット",
								"通信エラーが発生しました。",
								"OK",
							()=>{
								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
								DialogManager.Close();
								TownUIManager.instance.Close();
								if(UserDataManagerBase.t_user.isTutorialUser){
									SceneManager.LoadTitleScene();
								}
							}, null
							);
					});
				}, () => {
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
				}, null);

	}

	/// <summary>
	/// Builds a SkillSet custom event with the given weapon id, skill id and category, queues it,
	/// and sends all queued events at once.
	/// </summary>
	private void SendTapjoyEvent(int categoryId,int weaponId,int skillId)
	{
		var TapjoyCustomEvent = new TapJoyEvent.SkillSet();
		TapjoyCustomEvent.SetWeaponId(weaponId);
		TapjoyCustomEvent.SetSkillId(skillId);
		TapjoyCustomEvent.SetStart(categoryId);
		TapJoyManager.StackCustomEvent(TapjoyCustomEvent);
		TapJoyManager.SendAllCustomEvent();
	}

	private void CancelButton()
	{
		DialogManager.Close();
	}



	/// <summary>
	/// Clears the shared selections and the static plate list so the next opening starts with
	/// nothing chosen. The slot is cleared through its backing field and the flag is reset, so no
	/// stale refresh runs. For tutorial users, every buffered collider and button is re-enabled,
	/// along with scrolling in both lists.
	/// </summary>
	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		SELECT_T_USER_EQUIP = null;
		SELECT_T_USER_EQUIP_SLOT = null;
		SELECT_T_USER_SKILL = null;

		if (partsSkillLeft != null) {
			partsSkillLeft.SetObject(false);
		}

		chengeSelectEquipSlotFlag = false;

		if (parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST != null) {
			parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST = null;
		}

		TownUIManager.instance.HideExecButton();

		if(UserDataManagerBase.t_user.isTutorialUser){
			foreach(BoxCollider collider in tutorialColliderBuff){
				collider.enabled = true;
			}

			foreach(UIButton uibutton in tutorialUIButtonBuff){
				uibutton.isEnabled = true;
			}

			partsSkillIconList._NewScrollController.SetScrollCollider(true);
			partsSkillList.newScrollController.SetScrollCollider(true);
		}
	}

	public void InitFilterSort()
	{
	}
}
