/*
 * Runs the avatar dress-change screen for head and body items. The right panel shows the current
 * slots, and the left panel shows a preview avatar, from/to icons, a status plate and cost labels.
 * OnUpdateFirstRun wires the parts and buttons. Picking a slot calls OpenScrollList, which fills
 * the item list and the "from" stats. Tapping a list item in OnClickEquip writes it into a private
 * AvatarInfo copy for the preview and computes "to" stats and the cost difference. The exec button
 * then runs OnClickChange, which stores the dress slots in UserDataManager, and SendApi posts all
 * six slot ids. Static filter and sort fields keep each slot's list settings between openings.
 */
using System.Collections.Generic;
using UnityEngine;

public class parts_body_avatar_change : UIParts2
{

	/// <summary>
	/// Slot being edited. It selects the branch in the filter setup, the filter save callback,
	/// OpenScrollList, SetFromParam, the cost helpers and OnClickChange. The release button sets it
	/// to not_equiped so that OnClickChange's switch matches no case.
	/// </summary>
	public EquipPosition _EquipPositionSelected = new EquipPosition();

	public parts_avatar_change_right _PartsAvatarChangeRight;
	public parts_avatar_change_left _PartsAvatarChangeLeft;

	public parts_equip_icon_list _PartsEquipIconList;
	public parts_select_icon _PartsSelectIconEquip;
	public parts_equip_small_description _PartsEquipSmallDescription;
	
	/// <summary>
	/// From holds the current slot's parameters, filled by SetFromParam. To is reset to From there
	/// and replaced when a list item is picked, so the status plate shows no difference until a
	/// choice is made.
	/// </summary>
	public BattleParam _BattleParamFrom;
	public BattleParam _BattleParamTo;
	public BattleParam _BattleParamFromJewel;
	public BattleParam _BattleParamToJewel;

	public UnityEngine.GameObject _GoFromTo;
	public UnityEngine.GameObject _GoCostTotalPower;

	/// <summary>
	/// Written only by GetCostOver, as the smallest item cost that would push the total past the
	/// level cap.
	/// </summary>
	private int _CostOver = 0;

	/// <summary>
	/// Icons under the right panel's head and body buttons, looked up by TyingUIPartsComponent. The
	/// release button uses them to refresh their labels after the dress is cleared.
	/// </summary>
	private parts_equip_icon partsEquipIconBtnHead;
	private parts_equip_icon partsEquipIconBtnBody;

	/// <summary>
	/// Backing field for localAvatarInfo. It is null until first use and is replaced on every
	/// OpenScrollList.
	/// </summary>
	private AvatarInfo _avatarInfo;

	public parts_equip_icon tuDetailEquipIcon;
	public bool isTuSecondEquipChange;

	private UIButton btnSkill;

	/// <summary>
	/// Preview copy of the local player's avatar. Edits go only here and are passed to
	/// OnUpdateAvatar; the player's own AvatarInfo is never assigned in this class.
	/// </summary>
	private AvatarInfo localAvatarInfo
	{
		get
		{
			if (_avatarInfo == null)
			{
				InitLocalAvatarInfo();
			}
			return _avatarInfo;
		}
		set
		{
			_avatarInfo = value;
		}
	}

	//注目した装備
	public List<TUserEquip> _TUserEquipList = new List<TUserEquip>();

	/// <summary>
	/// Static, so the settings outlive this instance. Each of the four slots keeps its own filter,
	/// sort mode and direction. The sort modes start at the enum's default value, and descending
	/// starts true.
	/// </summary>
	private static FilterSortAlgorithms.EquipFilterMode mainFilterMode = FilterSortAlgorithms.EquipFilterMode.WEAPON_ALL;
	private static bool mainSortDescending = true;
	private static FilterSortAlgorithms.EquipSortMode mainSortMode;

	private static FilterSortAlgorithms.EquipFilterMode subFilterMode = FilterSortAlgorithms.EquipFilterMode.WEAPON_ALL;
	private static bool subSortDescending = true;
	private static FilterSortAlgorithms.EquipSortMode subSortMode;

	private static FilterSortAlgorithms.EquipFilterMode bodyFilterMode = FilterSortAlgorithms.EquipFilterMode.BODY_ALL;
	private static bool bodySortDescending = true;
	private static FilterSortAlgorithms.EquipSortMode bodySortMode;

	private static FilterSortAlgorithms.EquipFilterMode headFilterMode = FilterSortAlgorithms.EquipFilterMode.HEAD_ALL;
	private static bool headSortDescending = true;
	private static FilterSortAlgorithms.EquipSortMode headSortMode;


	/// <summary>
	/// Registered by InitEquipIcon as the long-press handler. It opens the equipment detail dialog,
	/// except during the tutorial.
	/// </summary>
	public void OnLongClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		if (!TutorialManager.IsTutorial())
		{
			DialogManager.OpenEquipDetail(aPartsEquipIcon._TUserEquip, false);
		}
	}

	/// <summary>
	/// Takes the first child of the head and body buttons. It runs at the end of InitEquipIcon, so
	/// the references are refreshed each time the slot icons are rebuilt.
	/// </summary>
	private void TyingUIPartsComponent()
	{
		partsEquipIconBtnHead = _PartsAvatarChangeRight._UIButtonDic["btn_head"].transform.GetChild(0).GetComponent<parts_equip_icon>();
		partsEquipIconBtnBody = _PartsAvatarChangeRight._UIButtonDic["btn_body"].transform.GetChild(0).GetComponent<parts_equip_icon>();
	}

	/// <summary>
	/// Rebuilds the right panel from UserDataManager's current slots. Handlers are registered
	/// through the static calls on parts_icon&lt;parts_equip_icon&gt;, not per icon. OnClickEquip
	/// therefore receives taps from both slot icons and list elements and tells them apart by name.
	/// </summary>
	private void InitEquipIcon()
	{
		parts_icon<parts_equip_icon>.SetOnLongClick(OnLongClickEquip);

		parts_icon<parts_equip_icon>.SetOnClick(OnClickEquip);

		// Both from/to preview icons start hidden; OpenScrollList and OnClickEquip show them as
		// needed.
		_PartsAvatarChangeLeft._PartsEquipIconFrom.SetActiveTransition(false, false);

		_PartsAvatarChangeLeft._PartsEquipIconTo.SetActiveTransition(false, false);

		//装備アイコンを配置 -＞ 初期化
		//メイン装備
		if (UserDataManager.equipMain.equip_id == 10000000)
		{
			// When the main equip_id equals the fixed value 10000000, the main icon and its three
			// labels are hidden rather than filled.
			_PartsAvatarChangeRight._PartsEquipIconMain.SetActiveTransition(false, false);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_main"].gameObject.SetActive(false);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_main_skill"].gameObject.SetActive(false);
			_PartsAvatarChangeRight._UILabelDic["lbl_val_skill_lv_main"].gameObject.SetActive(false);
		}
		else
		{
			// Shows the item name, the active skill name and a skill level. The level is the lv of
			// the first entry from GetEquipSlotListAll, so at least one entry is needed.
			_PartsAvatarChangeRight._PartsEquipIconMain.SetActiveTransition(true, false);
			_PartsAvatarChangeRight._PartsEquipIconMain.SetTUserEquip(UserDataManager.equipMain, false);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_main"].gameObject.SetActive(true);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_main_skill"].gameObject.SetActive(true);
			_PartsAvatarChangeRight._UILabelDic["lbl_val_skill_lv_main"].gameObject.SetActive(true);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_main"].text = UserDataManager.equipMain.Equip.name;
			_PartsAvatarChangeRight._UILabelDic["lbl_name_main_skill"].text = UserDataManager.equipMain.GetActiveSkill().name;
			_PartsAvatarChangeRight._UILabelDic["lbl_val_skill_lv_main"].text = UserDataManager.equipMain.GetEquipSlotListAll()[0].lv.ToString();
		}
		//サブ装備
		if (UserDataManager.equipSub.equip_id == (int)TUserEquip.eEmptyId.SUB)
		{
			_PartsAvatarChangeRight._PartsEquipIconSub.SetActiveTransition(false, false);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_sub"].gameObject.SetActive(false);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_sub_skill"].gameObject.SetActive(false);
			_PartsAvatarChangeRight._UILabelDic["lbl_val_skill_lv_sub"].gameObject.SetActive(false);
		}
		else
		{
			_PartsAvatarChangeRight._PartsEquipIconSub.SetActiveTransition(true, false);
			_PartsAvatarChangeRight._PartsEquipIconSub.SetTUserEquip(UserDataManager.equipSub, false);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_sub"].gameObject.SetActive(true);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_sub_skill"].gameObject.SetActive(true);
			_PartsAvatarChangeRight._UILabelDic["lbl_val_skill_lv_sub"].gameObject.SetActive(true);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_sub"].text = UserDataManager.equipSub.Equip.name;
			_PartsAvatarChangeRight._UILabelDic["lbl_name_sub_skill"].text = UserDataManager.equipSub.GetActiveSkill().name;
			_PartsAvatarChangeRight._UILabelDic["lbl_val_skill_lv_sub"].text = UserDataManager.equipSub.GetEquipSlotListAll()[0].lv.ToString();
		}
		//頭装備
		if (UserDataManager.equipDressHead.equip_id == (int)TUserEquip.eEmptyId.HEAD)
		{
			// The dress item takes priority over the real head item. The icon falls back to
			// equipHead only when no dress is worn, and hides only when both are empty. Example:
			// no dress and a real helmet equipped means the helmet is shown.
			if (UserDataManager.equipHead.equip_id == (int)TUserEquip.eEmptyId.HEAD)
			{
				_PartsAvatarChangeRight._PartsEquipIconHead.SetActiveTransition(false, false);
				_PartsAvatarChangeRight._UILabelDic["lbl_name_head"].gameObject.SetActive(false);
			}
			else
			{
				_PartsAvatarChangeRight._PartsEquipIconHead.SetActiveTransition(true, false);
				_PartsAvatarChangeRight._PartsEquipIconHead.SetTUserEquip(UserDataManager.equipHead, false);
				_PartsAvatarChangeRight._UILabelDic["lbl_name_head"].gameObject.SetActive(true);
				_PartsAvatarChangeRight._UILabelDic["lbl_name_head"].text = UserDataManager.equipHead.Equip.name;
			}
		}
		else
		{
			_PartsAvatarChangeRight._PartsEquipIconHead.SetActiveTransition(true, false);
			_PartsAvatarChangeRight._PartsEquipIconHead.SetTUserEquip(UserDataManager.equipDressHead, false);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_head"].gameObject.SetActive(true);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_head"].text = UserDataManager.equipDressHead.Equip.name;
		}

		//体装備
		if (UserDataManager.equipDressBody.equip_id == (int)TUserEquip.eEmptyId.BODY)
		{
			// Same priority as the head slot: dress body first, then real body. The icon is hidden
			// only when both hold the empty body id.
			if (UserDataManager.equipBody.equip_id == (int)TUserEquip.eEmptyId.BODY)
			{
				_PartsAvatarChangeRight._PartsEquipIconBody.SetActiveTransition(false, false);
				_PartsAvatarChangeRight._UILabelDic["lbl_name_body"].gameObject.SetActive(false);
			}
			else
			{
				_PartsAvatarChangeRight._PartsEquipIconBody.SetActiveTransition(true, false);
				_PartsAvatarChangeRight._PartsEquipIconBody.SetTUserEquip(UserDataManager.equipBody, false);
				_PartsAvatarChangeRight._UILabelDic["lbl_name_body"].gameObject.SetActive(true);
				_PartsAvatarChangeRight._UILabelDic["lbl_name_body"].text = UserDataManager.equipBody.Equip.name;
			}
		}
		else
		{
			_PartsAvatarChangeRight._PartsEquipIconBody.SetActiveTransition(true, false);
			_PartsAvatarChangeRight._PartsEquipIconBody.SetTUserEquip(UserDataManager.equipDressBody, false);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_body"].gameObject.SetActive(true);
			_PartsAvatarChangeRight._UILabelDic["lbl_name_body"].text = UserDataManager.equipDressBody.Equip.name;
		}

		// Runs last so the button icon references point at the icons just set up.
		TyingUIPartsComponent();
	}

	/// <summary>
	/// Fills the idle-state labels: the cost as "used/cap" and the user's total status.
	/// </summary>
	private void SetCostTotalPower()
	{
		_PartsAvatarChangeLeft._UILabelDic["lbl_cost_val"].text = GetCostLabel();
		_PartsAvatarChangeLeft._UILabelDic["lbl_total_power_val"].text = UserDataManager.instance._TotalStatus.ToString();
	}

	/// <summary>
	/// Sums Equip.cost over every entry in equipList and adds the cap for the user's level.
	/// Example: costs 10, 5, 3 and 4 with cap 30 give "22/30". An empty list gives "0/cap".
	/// </summary>
	private string GetCostLabel()
	{
		int cost = 0;
		for (int i = 0; i < UserDataManager.equipList.Count; i++)
		{
			cost += UserDataManager.equipList[i].Equip.cost;
		}
		int userParamCost = DatabaseHelper.GetUserParamsByLevel(UserDataManager.instance._Level).cost;
		return cost + "/" + userParamCost;
	}

	//装備変更後のコスト表示するかどうか
	private string GetCostLabelAfter(MEquip aMEquipAfter, EquipPosition aEquipPosition)
	{
		// Total cost if the selected slot were swapped for aMEquipAfter. It assumes equipList is
		// ordered main, sub, head, body at indices 0 to 3. Example: total 22, head cost 3 and new
		// cost 8 give before 22 and after 27.
		int after = 0;
		int before = 0;
		for (int i = 0; i < UserDataManager.equipList.Count; i++)
		{
			after += UserDataManager.equipList[i].Equip.cost;
		}

		before = after;
		switch (aEquipPosition)
		{
			case EquipPosition.main:
				after -= UserDataManager.equipList[0].Equip.cost;
				break;
			case EquipPosition.sub:
				after -= UserDataManager.equipList[1].Equip.cost;
				break;
			case EquipPosition.head:
				after -= UserDataManager.equipList[2].Equip.cost;
				break;
			case EquipPosition.body:
				after -= UserDataManager.equipList[3].Equip.cost;
				break;
		}
		after += aMEquipAfter.cost;

		int userParamCost = DatabaseHelper.GetUserParamsByLevel(UserDataManager.instance._Level).cost;

		// An unchanged total is plain text. A higher total is wrapped in the plus colour tag and a
		// lower one in the minus colour tag, each followed by "[ffffff]" so that "/cap" returns to
		// white.
		if (after == before)
		{
			return after + "/" + userParamCost;
		}
		else if (after > before)
		{
			return "[" +  SingletonMonoBehaviour<TownUIManager>.instance._ColorPlus.ToHex() + "]" 
				+ after + "[ffffff]" + "/" + userParamCost;
		}
		else
		{
			return "[" +  SingletonMonoBehaviour<TownUIManager>.instance._ColorMinus.ToHex() + "]" 
				+ after + "[ffffff]" + "/" + userParamCost;
		}
	}

	private void SetFilterSortType()
	{
		// Loads the selected slot's saved settings into the filter control. OpenScrollList calls
		// ResetFilterSort right after, so these values must be set first. For not_equiped no case
		// matches and the previous values stay.
		switch (_EquipPositionSelected)
		{
			case EquipPosition.main:
				_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Weapon;
				_PartsEquipIconList._PartsFilterSort.filter1Value = ((int)mainFilterMode);
				_PartsEquipIconList._PartsFilterSort.sortValue = ((int)mainSortMode);
				_PartsEquipIconList._PartsFilterSort.sortDescending = mainSortDescending;
				break;
			case EquipPosition.sub:
				_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Weapon;
				_PartsEquipIconList._PartsFilterSort.filter1Value = ((int)subFilterMode);
				_PartsEquipIconList._PartsFilterSort.sortValue = ((int)subSortMode);
				_PartsEquipIconList._PartsFilterSort.sortDescending = subSortDescending;
				break;
			case EquipPosition.body:
				_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Body;
				_PartsEquipIconList._PartsFilterSort.filter1Value = ((int)bodyFilterMode);
				_PartsEquipIconList._PartsFilterSort.sortValue = ((int)bodySortMode);
				_PartsEquipIconList._PartsFilterSort.sortDescending = bodySortDescending;
				break;
			case EquipPosition.head:
				_PartsEquipIconList._PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipChange_Head;
				_PartsEquipIconList._PartsFilterSort.filter1Value = ((int)headFilterMode);
				_PartsEquipIconList._PartsFilterSort.sortValue = ((int)headSortMode);
				_PartsEquipIconList._PartsFilterSort.sortDescending = headSortDescending;
				break;
		}
		// The filter and sort actions hide the left panel's skeleton, and the two confirm actions
		// show it again.
		_PartsEquipIconList._PartsFilterSort.SetFilter1Action(() =>
			{
				_PartsAvatarChangeLeft.SetActiveSkeleton(false);
			});
		_PartsEquipIconList._PartsFilterSort.SetSortAction(() =>
			{
				_PartsAvatarChangeLeft.SetActiveSkeleton(false);
			});
		_PartsEquipIconList._PartsFilterSort.SetConfirmFilter1Action(() =>
			{
				_PartsAvatarChangeLeft.SetActiveSkeleton(true);
			});
		_PartsEquipIconList._PartsFilterSort.SetConfirmSortAction(() =>
			{
				_PartsAvatarChangeLeft.SetActiveSkeleton(true);
			});
	}

	private void InitScrollList()
	{
		// Unity's bool operator treats a destroyed object like null, so the part is looked up by
		// name when it is unassigned or gone.
		if (!_PartsEquipIconList)
		{
			_PartsEquipIconList = this.GetParts<parts_equip_icon_list>("parts_equip_icon_list");
		}

		_PartsEquipIconList.SetActiveTransition(false, false);

		// A rebuilt list no longer matches the old selection marker or description, so both are
		// cleared.
		_PartsEquipIconList.SetOnUpdateList(() =>
			{
				_PartsSelectIconEquip.Dispose();
				_PartsEquipSmallDescription.Close();
			});


		// Reverse of SetFilterSortType. After a filter or sort change, the control's values are
		// saved into the static fields of the slot being edited, so reopening that slot restores
		// them.
		_PartsEquipIconList.SetOnChangeFilterSort(() =>
			{
				switch (_EquipPositionSelected)
				{
					case EquipPosition.main:
						mainFilterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsEquipIconList._PartsFilterSort.filter1Value;
						mainSortMode = (FilterSortAlgorithms.EquipSortMode)_PartsEquipIconList._PartsFilterSort.sortValue;
						mainSortDescending = _PartsEquipIconList._PartsFilterSort.sortDescending;
						break;
					case EquipPosition.sub:
						subFilterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsEquipIconList._PartsFilterSort.filter1Value;
						subSortMode = (FilterSortAlgorithms.EquipSortMode)_PartsEquipIconList._PartsFilterSort.sortValue;
						subSortDescending = _PartsEquipIconList._PartsFilterSort.sortDescending;
						break;
					case EquipPosition.head:
						headFilterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsEquipIconList._PartsFilterSort.filter1Value;
						headSortMode = (FilterSortAlgorithms.EquipSortMode)_PartsEquipIconList._PartsFilterSort.sortValue;
						headSortDescending = _PartsEquipIconList._PartsFilterSort.sortDescending;
						break;
					case EquipPosition.body:
						bodyFilterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsEquipIconList._PartsFilterSort.filter1Value;
						bodySortMode = (FilterSortAlgorithms.EquipSortMode)_PartsEquipIconList._PartsFilterSort.sortValue;
						bodySortDescending = _PartsEquipIconList._PartsFilterSort.sortDescending;
						break;
				}
				_PartsSelectIconEquip.Dispose();
				_PartsEquipSmallDescription.Close();
			});
	}

	/// <summary>
	/// Shows the average and record battle parameters on the left plate for the idle state.
	/// </summary>
	private void SetStatusPlate()
	{
		BattleParam battleParamAverage, battleParamRecord;
		UserDataManager.instance.GetBattleParamAverage(out battleParamAverage, out battleParamRecord);
		//statusをInstantiateしていないためインスタンスが破壊される！
		_PartsAvatarChangeLeft._PartsAllEquipStatusPlate.SetBattleParam(battleParamAverage, battleParamRecord);
	}

	/// <summary>
	/// Head and body buttons set the slot and open the list. The main and sub buttons are wired
	/// too, but they and their name plates are hidden below. Only head and body can be reached from
	/// these buttons.
	/// </summary>
	private void SetEquipPositionButton()
	{
		_PartsAvatarChangeRight._UIButtonDic["btn_head"].SetOnClick(() =>
			{
				_EquipPositionSelected = EquipPosition.head;
				OpenScrollList();
				_PartsAvatarChangeLeft.SetActiveTransition(true, false);
			});
		_PartsAvatarChangeRight._UIButtonDic["btn_body"].SetOnClick(() =>
			{
				_EquipPositionSelected = EquipPosition.body;
				OpenScrollList();
				_PartsAvatarChangeLeft.SetActiveTransition(true, false);
			});

		//一旦消す
		_PartsAvatarChangeRight._UIButtonDic["btn_main"].SetOnClick(() =>
			{
				_EquipPositionSelected = EquipPosition.main;
				OpenScrollList();
				_PartsAvatarChangeLeft.SetActiveTransition(true, false);
			});
		_PartsAvatarChangeRight._UIButtonDic["btn_sub"].SetOnClick(() =>
			{
				_EquipPositionSelected = EquipPosition.sub;
				OpenScrollList();
				_PartsAvatarChangeLeft.SetActiveTransition(true, false);
			});
		_PartsAvatarChangeRight._UIButtonDic["btn_main"].gameObject.SetActive(false);
		_PartsAvatarChangeRight._UIButtonDic["btn_sub"].gameObject.SetActive(false);
		_PartsAvatarChangeRight._UISpriteDic["spr_name_plate_main"].gameObject.SetActive(false);
		_PartsAvatarChangeRight._UISpriteDic["spr_name_plate_sub"].gameObject.SetActive(false);
		_PartsAvatarChangeRight._UISpriteDic["spr_name_plate_head"].gameObject.SetActive(true);
		_PartsAvatarChangeRight._UISpriteDic["spr_name_plate_body"].gameObject.SetActive(true);
	}

	/// <summary>
	/// Builds the whole idle state. OpenScrollList also registers this as the back-button handler,
	/// so going back reruns it and returns to the slot overview. The parts must be fetched first
	/// because InitEquipIcon and the label setters use them.
	/// </summary>
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		//装備関連のパーツリスト
		_PartsAvatarChangeRight = this.GetParts<parts_avatar_change_right>("parts_avatar_change_right");
		_PartsAvatarChangeRight.gameObject.SetActive(false);
		_PartsAvatarChangeRight.SetActiveTransition(true, false);
		_PartsAvatarChangeLeft = this.GetParts<parts_avatar_change_left>("parts_avatar_change_left");
		_PartsAvatarChangeLeft.gameObject.SetActive(false);
		_PartsAvatarChangeLeft._PartsEquipIconEmptyTo.SetActive(true);
		_PartsAvatarChangeLeft.SetActiveTransition(true, false);

		// Transform.Find returns null when the child is missing, and reading .gameObject then
		// throws. These child names must exist under the left panel.
		_GoFromTo = _PartsAvatarChangeLeft.transform.Find("equip_icon_from_to").gameObject;
		_GoFromTo.SetActive(false);

		_GoCostTotalPower = _PartsAvatarChangeLeft.transform.Find("cost_total_power").gameObject;

		_PartsAvatarChangeLeft._UISpriteDic["spr_name_bg"].gameObject.SetActive(true);
		_PartsAvatarChangeLeft._UILabelDic["lbl_name"].text = "変更箇所を選択してください";

		InitEquipIcon();

		SetCostTotalPower();

		InitScrollList();

		SetEquipPositionButton();

		//注目した装備をリストにいれる
		TUserEquip[] TUserEquips = UserDataManager.instance._UserDataCur.t_user_equip;
		// Cleared first so reruns do not add duplicates. The list then holds ShallowCopy results
		// of every user equip record, which FailEquipChangeApi writes back into t_user_equip.
		_TUserEquipList.Clear();
		for (int i = 0; i < TUserEquips.Length; i++)
		{
			_TUserEquipList.Add((TUserEquip)TUserEquips[i].ShallowCopy());
		}

		SetStatusPlate();

		//ぬるぬる選択アイコンを非表示
		if (!_PartsEquipSmallDescription)
		{
			_PartsEquipSmallDescription = this.GetParts<parts_equip_small_description>("parts_equip_small_description");
		}
		// Same lookup fallback as for the list part. The select marker and small description are
		// found by name when they are unassigned.
		if (!_PartsSelectIconEquip)
		{
			_PartsSelectIconEquip = this.GetParts<parts_select_icon>("parts_select_icon");
		}
		_PartsSelectIconEquip.SetActiveTransition(false, false);
		_PartsSelectIconEquip.Dispose();
		// The To icon's equip is nulled so that SetEquipNameText and the re-tap check in
		// OnClickEquip do not see a choice from an earlier visit.
		_PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip = null;
		_PartsEquipSmallDescription.SetActiveTransition(false, false);

		_GoCostTotalPower.gameObject.SetActive(true);
		_GoFromTo.gameObject.SetActive(false);

		// There is no exec action until a slot is opened and an item is chosen.
		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();

		// Release resets both preview and dress slots to the real head and body equipment. It sets
		// the slot to not_equiped so OnClickChange keeps those values instead of reading the To
		// icon. With the list open it commits and goes back; otherwise it commits without going
		// back and redraws the icons and avatar in place.
		_PartsAvatarChangeLeft._UIButtonDic["btn_release"].SetOnClick(() =>
			{
				localAvatarInfo._EquipHead = UserDataManager.equipHead.equip_id.ToString();
				localAvatarInfo._EquipBody = UserDataManager.equipBody.equip_id.ToString();
				UserDataManager.equipDressHead = UserDataManager.equipHead;
				UserDataManager.equipDressBody = UserDataManager.equipBody;
				_EquipPositionSelected = EquipPosition.not_equiped;

				if (_PartsEquipIconList.gameObject.GetActive())
				{
					OnClickChange();
				}
				else
				{
					OnClickChangeAndNotBack();
					InitEquipIcon();
					_PartsAvatarChangeLeft.OnUpdateAvatar(localAvatarInfo);
				}

				// Refreshes the right panel's head and body icon labels after the dress has been
				// cleared.
				ChangeLabel(partsEquipIconBtnHead);
				ChangeLabel(partsEquipIconBtnBody);

				ChangeActiveButtonRelease();
			});

		// Closing the whole town UI also runs the right panel's return-to-town handler.
		SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll(() =>
			{
				_PartsAvatarChangeRight.OnBackToTown();
			});

        // These child states are the final ones for the idle screen. The from/to group, cost and
        // power block and status plate end hidden, and the name background ends shown, whatever
        // was set above.
        _PartsAvatarChangeLeft.transform.FindChild("equip_icon_from_to").gameObject.SetActive(false);
        _PartsAvatarChangeLeft.transform.FindChild("cost_total_power").gameObject.SetActive(false);
        _PartsAvatarChangeLeft.transform.FindChild("parts_all_equip_status_plate").gameObject.SetActive(false);
        _PartsAvatarChangeLeft.transform.FindChild("spr_name_bg").gameObject.SetActive(true);
        //bool の初期化
        ChangeActiveButtonRelease();
    }

	/// <summary>
	/// Hides the exec button so it does not stay visible after this screen is disabled.
	/// </summary>
	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
	}

	/// <summary>
	/// Drops the chosen item. The To icon is hidden and emptied, the empty placeholder is shown,
	/// and for head or body the preview slot goes back to the current dress id. For main or sub the
	/// avatar info is left as is. The exec button is dimmed to half alpha.
	/// </summary>
	private void Unselect()
	{
		_PartsSelectIconEquip.Dispose();
		_PartsAvatarChangeLeft._PartsEquipIconTo.SetActiveTransition(false, false);
		//上書きされてしまうのでNull
		_PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip = null;
		_PartsAvatarChangeLeft._PartsEquipIconEmptyTo.SetActive(true);
		if (_EquipPositionSelected == EquipPosition.head)
		{
			localAvatarInfo._EquipHead = UserDataManager.equipDressHead.equip_id.ToString();
		}
		else if (_EquipPositionSelected == EquipPosition.body)
		{
			localAvatarInfo._EquipBody = UserDataManager.equipDressBody.equip_id.ToString();
		}
		_PartsAvatarChangeLeft.OnUpdateAvatar(localAvatarInfo);

		SetEquipNameText();

		ChangeActiveButtonRelease();

		SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton();
	}

	/// <summary>
	/// Does nothing for a null icon. Otherwise it resets the item's dress position and then redraws
	/// the icon's equip label.
	/// </summary>
	protected void ChangeLabel(parts_equip_icon icon)
	{
		if (icon == null)
		{
			return;
		}
		icon._TUserEquip.ResetDressEquipPosition();
		icon.ChangeEquipLabel();
	}

	/// <summary>
	/// The release button's collider and enabled look both follow InEquipDress(), so it can be
	/// pressed only while that returns true.
	/// </summary>
	protected void ChangeActiveButtonRelease()
	{
		if (_PartsAvatarChangeLeft._UIButtonDic["btn_release"] != null)
		{
			_PartsAvatarChangeLeft._UIButtonDic["btn_release"].GetComponent<BoxCollider>().enabled
				= UserDataManager.instance.InEquipDress();
			_PartsAvatarChangeLeft._UIButtonDic["btn_release"].GetComponent<UIButton>().SetDisable
				(!UserDataManager.instance.InEquipDress());
		}
	}

	/// <summary>
	/// Same steps as Unselect. It is reached when the tapped list item already has a dress head or
	/// dress body position_id.
	/// </summary>
	private void UnselectOnFrom()
	{
		_PartsSelectIconEquip.Dispose();
		_PartsAvatarChangeLeft._PartsEquipIconTo.SetActiveTransition(false, false);
		//上書きされてしまうのでNull
		_PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip = null;
		_PartsAvatarChangeLeft._PartsEquipIconEmptyTo.SetActive(true);
		if (_EquipPositionSelected == EquipPosition.head)
		{
			localAvatarInfo._EquipHead = UserDataManager.equipDressHead.equip_id.ToString();
		}
		else if (_EquipPositionSelected == EquipPosition.body)
		{
			localAvatarInfo._EquipBody = UserDataManager.equipDressBody.equip_id.ToString();
		}
		_PartsAvatarChangeLeft.OnUpdateAvatar(localAvatarInfo);

		SetEquipNameText();

		ChangeActiveButtonRelease();

		SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton();
	}

	/// <summary>
	/// Dispatches on the tapped icon's GameObject name. The four slot icons open the list for their
	/// slot, and head and body also dim the exec button. Other icons outside the scroll list are
	/// ignored, and scroll list elements preview or unselect an item.
	/// </summary>
	public void OnClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		if (aPartsEquipIcon.name == "parts_equip_icon_main")
		{
			_EquipPositionSelected = EquipPosition.main;
			_PartsAvatarChangeLeft.SetActiveTransition(true, false);
			OpenScrollList();
		}
		else if (aPartsEquipIcon.name == "parts_equip_icon_sub")
		{
			_EquipPositionSelected = EquipPosition.sub;
			_PartsAvatarChangeLeft.SetActiveTransition(true, false);
			OpenScrollList();
		}
		else if (aPartsEquipIcon.name == "parts_equip_icon_body")
		{
			_EquipPositionSelected = EquipPosition.body;
			_PartsAvatarChangeLeft.SetActiveTransition(true, false);
			OpenScrollList();
			SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton();
		}
		else if (aPartsEquipIcon.name == "parts_equip_icon_head")
		{
			_EquipPositionSelected = EquipPosition.head;
			_PartsAvatarChangeLeft.SetActiveTransition(true, false);
			OpenScrollList();
			SingletonMonoBehaviour<TownUIManager>.instance.HalfAlphaExecButton();
		}
		else if (aPartsEquipIcon._IsScrollElement == false)
		{

		}
		//PartsScrollListより
		else
		{
			//装備解除
			if (aPartsEquipIcon._TUserEquip.position_id == (int)EquipPosition.dressBody || aPartsEquipIcon._TUserEquip.position_id == (int)EquipPosition.dressHead)
			{
				// Tapping an item already worn as dress clears the selection instead of choosing
				// it.
				UnselectOnFrom();
				return;
			}
			if (aPartsEquipIcon._Alpha == 0.5f)
			{
				// An icon whose _Alpha is exactly 0.5 gets the select marker, but Unselect then
				// runs, so no To item is kept.
				_PartsSelectIconEquip.SetSelect(aPartsEquipIcon);
				Unselect();
				return;
			}
			// Every scroll element's _Obj must be an EquipIconData; any other type makes this cast
			// throw InvalidCastException.
			EquipIconData data = (EquipIconData)aPartsEquipIcon._Obj;

			// Tapping the item that is already the To choice toggles it off. The null check stops
			// an empty To from matching an element with no equip.
			if (data._TUserEquip == _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip &&
				_PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip != null)
			{
				Unselect();
			}
			else
			{
				//装備ステータスは削除の流れ＆To表示は表示されない
				if (_EquipPositionSelected == EquipPosition.main)
				{
					// Only the main slot sets the exec button here. For sub, head and body,
					// OpenScrollList has already set it.
					SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("変更する", OnClickChange);
				}

				_PartsSelectIconEquip.SetSelect(aPartsEquipIcon);
				_PartsAvatarChangeLeft._PartsEquipIconTo.SetActiveTransition(true, false);
				_PartsAvatarChangeLeft._PartsEquipIconTo.SetTUserEquip(data._TUserEquip, false);
				_PartsAvatarChangeLeft._PartsEquipIconEmptyTo.SetActive(false);

				// To stats come from the picked item, and the plate shows From against To, each
				// with jewel parameters.
				_BattleParamTo = _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip.GetEquipParams();
				_BattleParamToJewel = _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip.GetEquipParamsJewel();
				_PartsAvatarChangeLeft._PartsAllEquipStatusPlate.
				SetBattleParam(_BattleParamFrom, _BattleParamTo,_BattleParamFromJewel,_BattleParamToJewel);

				// Shows the total after the swap in plus or minus colour, as computed by
				// GetCostLabelAfter.
				_PartsAvatarChangeLeft._UILabelDic["lbl_cost_diff_val"].text = 
					GetCostLabelAfter(_PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip.Equip, _EquipPositionSelected);

				//装備アイコン表示
				//装備ステータスは削除の流れ＆To表示は表示されない
				if (data._TUserEquip.GetEquipPositionType() == EquipPositionType.body)
				{
					// Only head and body items change the preview, chosen by the item's own
					// position type. Weapons leave the avatar info untouched.
					localAvatarInfo._EquipBody = data._TUserEquip.equip_id.ToString();
				}
				else if (data._TUserEquip.GetEquipPositionType() == EquipPositionType.head)
				{
					localAvatarInfo._EquipHead = data._TUserEquip.equip_id.ToString();
				}

				//To for装備変更
				_PartsAvatarChangeLeft.OnUpdateAvatar(localAvatarInfo);

				SetEquipNameText();

				ChangeActiveButtonRelease();

				// The exec button is fully shown once a real choice exists; Unselect dims it
				// again.
				SingletonMonoBehaviour<TownUIManager>.instance.ShowExecButton();
			}
		}
	}

	/// <summary>
	/// Commits the head or body choice into the dress slots. When the To icon is inactive because
	/// nothing is chosen or it was unselected, the dress slot is set to the real equipment. Other
	/// slots change nothing here. The blocker is set before the request and cleared in both SendApi
	/// callbacks.
	/// </summary>
	public void OnClickChange()
	{
		switch (_EquipPositionSelected)
		{
			case EquipPosition.head:
				if (_PartsAvatarChangeLeft._PartsEquipIconTo.gameObject.activeSelf)
				{
					UserDataManager.equipDressHead = _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip;
				}
				else
				{
					UserDataManager.equipDressHead = UserDataManager.equipHead;
				}
				break;
			case EquipPosition.body:
				if (_PartsAvatarChangeLeft._PartsEquipIconTo.gameObject.activeSelf)
				{
					UserDataManager.equipDressBody = _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip;
				}
				else
				{
					UserDataManager.equipDressBody = UserDataManager.equipBody;
				}
				break;
		}

		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 8);
		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, true);
		SendApi();
	}

	/// <summary>
	/// Same commit as OnClickChange, but SendApi(false) keeps the screen open. The release button
	/// uses it when the list is closed.
	/// </summary>
	public void OnClickChangeAndNotBack()
	{
		switch (_EquipPositionSelected)
		{
			case EquipPosition.head:
				if (_PartsAvatarChangeLeft._PartsEquipIconTo.gameObject.activeSelf)
				{
					UserDataManager.equipDressHead = _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip;
				}
				else
				{
					UserDataManager.equipDressHead = UserDataManager.equipHead;
				}
				break;
			case EquipPosition.body:
				if (_PartsAvatarChangeLeft._PartsEquipIconTo.gameObject.activeSelf)
				{
					UserDataManager.equipDressBody = _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip;
				}
				else
				{
					UserDataManager.equipDressBody = UserDataManager.equipBody;
				}
				break;
		}

		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 8);
		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, true);
		SendApi(false);
	}




	/// <summary>
	/// Sends all six slot ids: main, sub, head, body and the two dress slots. On success it
	/// reinitializes the local player through TownScene and waits 0.1 seconds. It then goes back if
	/// isBack is set and clears the blocker.
	/// </summary>
	private void SendApi(bool isBack = true)
	{
		ApiEquipChange apiEquipChange = new ApiEquipChange();
		apiEquipChange.SendRequest(
			UserDataManager.equipMain.id,
			UserDataManager.equipSub.id,
			UserDataManager.equipHead.id,
			UserDataManager.equipBody.id,
			UserDataManager.equipDressHead.id,
			UserDataManager.equipDressBody.id,
			() =>
			{
				SingletonPhotonMonoBehaviour<TownScene>.instance.CallOnInit(PlayerCharacter.LocalPlayer);
				this.WaitThenCallbackRoutine(0.1f, () =>
					{
						// In the tutorial, the highlighted icon is cleared and
						// isTuSecondEquipChange is set. The back call then passes true as its
						// second argument.
						if (TutorialManager.IsTutorial())
						{
							tuDetailEquipIcon = null;
							isTuSecondEquipChange = true;
							if (isBack)
							{
								SingletonMonoBehaviour<TownUIManager>.instance.Back(false, true);
							}
						}
						else
						{
							if (isBack)
							{
								SingletonMonoBehaviour<TownUIManager>.instance.Back(false, false);
							}
						}
						SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, false);
					});
			},
			() =>
			{
				// On failure the blocker is cleared and an error dialog opens. Its OK button
				// closes the dialog and loads the title scene.
				SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, false);
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
				DialogManager.OpenDialogOneButton(
					"通信エラー",
					"通信に失敗しました。\nタイトルに戻ります。",
					"OK",
					() =>
					{
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
						DialogManager.Close();
						SceneManager.LoadTitleScene();
					});
			});
	}





	/// <summary>
	/// Opens the item list for _EquipPositionSelected. The preview AvatarInfo is rebuilt from the
	/// local player, which discards earlier preview edits. The slot's saved filter is loaded before
	/// ResetFilterSort.
	/// </summary>
	private void OpenScrollList()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);

		InitLocalAvatarInfo();
		SetFilterSortType();
		_PartsEquipIconList.ResetFilterSort();
		_PartsAvatarChangeRight.SetActiveTransition(false, false);
		_GoCostTotalPower.gameObject.SetActive(false);
		_GoFromTo.gameObject.SetActive(false);
		_GoFromTo.transform.FindChild("cost_diff").gameObject.SetActive(false);
		_PartsAvatarChangeLeft._PartsEquipIconTo.SetActiveTransition(false, false);
		// Back from the list reruns OnUpdateFirstRun, which rebuilds the slot overview.
		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(() =>
			{
				OnUpdateFirstRun();
			});

		switch (_EquipPositionSelected)
		{
			case EquipPosition.main:
				// Main and sub toggle the From icon through SetActiveTransition. Head and body
				// toggle its GameObject and show the dress item rather than the real equipment.
				if (UserDataManager.equipMain.equip_id == 10000000)
				{
					_PartsAvatarChangeLeft._PartsEquipIconFrom.SetActiveTransition(false, false);
				}
				else
				{
					_PartsAvatarChangeLeft._PartsEquipIconFrom.SetActiveTransition(true, false);
					_PartsAvatarChangeLeft._PartsEquipIconFrom.SetTUserEquip(UserDataManager.equipMain, false);
				}
				break;
			case EquipPosition.sub:
				if (UserDataManager.equipSub.equip_id == (int)TUserEquip.eEmptyId.SUB)
				{
					_PartsAvatarChangeLeft._PartsEquipIconFrom.SetActiveTransition(false, false);
				}
				else
				{
					_PartsAvatarChangeLeft._PartsEquipIconFrom.SetActiveTransition(true, false);
					_PartsAvatarChangeLeft._PartsEquipIconFrom.SetTUserEquip(UserDataManager.equipSub, false);
				}
				SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("変更する", OnClickChange);
				break;
			case EquipPosition.head:
				if (UserDataManager.equipDressHead.equip_id == (int)TUserEquip.eEmptyId.HEAD)
				{
					_PartsAvatarChangeLeft._PartsEquipIconFrom.gameObject.SetActive(false);
				}
				else
				{
					_PartsAvatarChangeLeft._PartsEquipIconFrom.gameObject.SetActive(true);
					_PartsAvatarChangeLeft._PartsEquipIconFrom.SetTUserEquip(UserDataManager.equipDressHead, false);
				}
				SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("変更する", OnClickChange);
				break;
			case EquipPosition.body:
				if (UserDataManager.equipDressBody.equip_id == (int)TUserEquip.eEmptyId.BODY)
				{
					_PartsAvatarChangeLeft._PartsEquipIconFrom.gameObject.SetActive(false);
				}
				else
				{
					_PartsAvatarChangeLeft._PartsEquipIconFrom.gameObject.SetActive(true);
					_PartsAvatarChangeLeft._PartsEquipIconFrom.SetTUserEquip(UserDataManager.equipDressBody, false);
				}
				SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("変更する", OnClickChange);
				break;
		}

		_PartsAvatarChangeLeft._PartsEquipIconFrom.SetShowLabel(false);


		_PartsAvatarChangeLeft._UISpriteDic["spr_name_bg"].gameObject.SetActive(true);
		_PartsAvatarChangeLeft._UILabelDic["lbl_name"].text = "装備を選択して下さい";

		// Resets the cost label to the current total before any item is picked.
		_PartsAvatarChangeLeft._UILabelDic["lbl_cost_diff_val"].text = GetCostLabel();
		_PartsEquipIconList.SetCostOver(0);
		_PartsEquipIconList.SetActiveTransition(true, false);
		_PartsEquipIconList.UpdateList();

		// In the tutorial only one element stays tappable: the first hammer in the active list
		// that is not equipped. Example: for [sword, equipped hammer, hammer, hammer], only the
		// third keeps its collider and becomes tuDetailEquipIcon.
		if (TutorialManager.IsTutorial())
		{
			tuDetailEquipIcon = null;
			foreach (parts_equip_icon icon in _PartsEquipIconList._NewScrollController._ActiveList)
			{
				EquipWeaponType weaponType = icon._TUserEquip.GetEquipWeaponType();
				if (weaponType != EquipWeaponType.hammer || tuDetailEquipIcon != null
					|| icon._TUserEquip.isEquipped == true)
				{
					icon._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = false;
				}
				else
				{
					icon._UIButtonDic["btn_coll"].GetComponent<BoxCollider>().enabled = true;
					tuDetailEquipIcon = icon;
				}
			}
		}

		// Runs after the list is built. The plate then shows only the From parameters until an
		// item is chosen.
		SetFromParam();
		_PartsAvatarChangeLeft._PartsAllEquipStatusPlate.SetBattleParam(_BattleParamFrom, _BattleParamFromJewel);
	}

	//現在の装備のパラメータを_BattleParamFromに格納
	private void SetFromParam()
	{
		// Parameters come from the real head and body equipment, not the dress items shown in the
		// From icon. To is then set equal to From.
		switch (_EquipPositionSelected)
		{
			case EquipPosition.main:
				_BattleParamFrom = UserDataManager.equipMain.GetEquipParams();
				_BattleParamFromJewel = UserDataManager.equipMain.GetEquipParamsJewel();
				break;
			case EquipPosition.sub:
				_BattleParamFrom = UserDataManager.equipSub.GetEquipParams();
				_BattleParamFromJewel = UserDataManager.equipSub.GetEquipParamsJewel();
				break;
			case EquipPosition.head:
				_BattleParamFrom = UserDataManager.equipHead.GetEquipParams();
				_BattleParamFromJewel = UserDataManager.equipHead.GetEquipParamsJewel();
				break;
			case EquipPosition.body:
				_BattleParamFrom = UserDataManager.equipBody.GetEquipParams();
				_BattleParamFromJewel = UserDataManager.equipBody.GetEquipParamsJewel();
				break;
		}
		_BattleParamTo = _BattleParamFrom;
		_BattleParamToJewel = _BattleParamFromJewel;
	}

	/// <summary>
	/// Sums all slot costs, removes the selected slot's cost and returns cap minus the rest plus
	/// one. Example: cap 30, total 22 and head cost 3 leave 19, giving 12. An item costing 12 or
	/// more exceeds 30, while 11 reaches exactly 30.
	/// </summary>
	private int GetCostOver()
	{
		int totalEquipCost = 0;
		for (int i = 0; i < UserDataManager.equipList.Count; i++)
		{
			totalEquipCost += UserDataManager.equipList[i].Equip.cost;
		}
		switch (_EquipPositionSelected)
		{
			case EquipPosition.main:
				totalEquipCost -= UserDataManager.equipList[0].Equip.cost;
				break;
			case EquipPosition.sub:
				totalEquipCost -= UserDataManager.equipList[1].Equip.cost;
				break;
			case EquipPosition.head:
				totalEquipCost -= UserDataManager.equipList[2].Equip.cost;
				break;
			case EquipPosition.body:
				totalEquipCost -= UserDataManager.equipList[3].Equip.cost;
				break;
		}
		int userParamsCost = DatabaseHelper.GetUserParamsByLevel(UserDataManager.instance._Level).cost;
		_CostOver = userParamsCost - totalEquipCost + 1;
		return _CostOver;
	}

	/// <summary>
	/// Copies seven fields from the local player's AvatarInfo into a fresh instance. Assigning to
	/// the preview later does not touch the player's instance.
	/// </summary>
	private void InitLocalAvatarInfo()
	{
		_avatarInfo = new AvatarInfo();
		_avatarInfo._IsMan = PlayerCharacter.LocalPlayer._AvatarInfo._IsMan;
		_avatarInfo._Face = PlayerCharacter.LocalPlayer._AvatarInfo._Face;
		_avatarInfo._Hair = PlayerCharacter.LocalPlayer._AvatarInfo._Hair;
		_avatarInfo._EquipMain = PlayerCharacter.LocalPlayer._AvatarInfo._EquipMain;
		_avatarInfo._EquipSub = PlayerCharacter.LocalPlayer._AvatarInfo._EquipSub;
		_avatarInfo._EquipHead = PlayerCharacter.LocalPlayer._AvatarInfo._EquipHead;
		_avatarInfo._EquipBody = PlayerCharacter.LocalPlayer._AvatarInfo._EquipBody;
	}


	/// <summary>
	/// For head or body, a preview slot holding the empty id shows the "no equipment" text and
	/// returns. Otherwise the label shows the To item's name when that reference chain is non-null,
	/// and falls back to the From icon's item name.
	/// </summary>
	private void SetEquipNameText()
	{
		if (_EquipPositionSelected == EquipPosition.head)
		{
			if (localAvatarInfo._EquipHead == ((int)TUserEquip.eEmptyId.HEAD).ToString())
			{
				_PartsAvatarChangeLeft._UILabelDic["lbl_name"].text = "装備なし";
				return;
			}
		}
		if (_EquipPositionSelected == EquipPosition.body)
		{
			if (localAvatarInfo._EquipBody == ((int)TUserEquip.eEmptyId.BODY).ToString())
			{
				_PartsAvatarChangeLeft._UILabelDic["lbl_name"].text = "装備なし";
				return;
			}
		}
		if (_PartsAvatarChangeLeft._PartsEquipIconTo != null
			&& _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip != null
			&& _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip.Equip != null)
		{
			_PartsAvatarChangeLeft._UILabelDic["lbl_name"].text
				= _PartsAvatarChangeLeft._PartsEquipIconTo._TUserEquip.Equip.name;
		}
		else
		{
			//装備ステータスは削除の流れ＆To表示は表示されない
			if (_PartsAvatarChangeLeft._PartsEquipIconFrom._TUserEquip.equip_id != (int)TUserEquip.eEmptyId.HEAD ||
				_PartsAvatarChangeLeft._PartsEquipIconFrom._TUserEquip.equip_id != (int)TUserEquip.eEmptyId.BODY)
			{
				_PartsAvatarChangeLeft._UILabelDic["lbl_name"].text
					= _PartsAvatarChangeLeft._PartsEquipIconFrom._TUserEquip.Equip.name;
			}

		}
	}

	/// <summary>
	/// For error code "4120107" it plays a sound and shows a cost-over dialog whose callbacks do
	/// nothing. Whatever the code, t_user_equip is then replaced with the snapshot taken in
	/// OnUpdateFirstRun.
	/// </summary>
	private void FailEquipChangeApi()
	{
		if (GameApiManager.ERROR_CODE == "4120107")
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
			DialogManager.OpenDialogOneButton(
				"装備着せ替え",
				"装備コストオーバーです。",
				"OK",
				() =>
				{

				},
				() =>
				{

				});
		}

		UserDataManager.instance._UserDataCur.t_user_equip = _TUserEquipList.ToArray();
	}
}
