/*
 * Fills the "scr_reward_plate" scroll list with reward rows read from the local database for the
 * mode in the static gMode: medal exchange or ranking rewards for the current event id, or the
 * normal ranking and achievement rewards. On its first update it builds the list, finds and hides
 * the four small description popups, and registers click handlers on each icon type. Tapping an
 * icon then toggles the matching popup, and a long press on an equipment icon opens the equipment
 * detail dialog. reward_plate_list_transition fades the whole widget in from transparent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class parts_reward_plate_list : parts_list_base
{
	public enum Mode
	{
		event_medal_reward,
		event_ranking_reward,
		normal_ranking_reward,
		normal_achievement_reward
	}
	/// <summary>
	/// Static, so the mode must be set before the list's first update to take effect there; later
	/// changes apply on the next UpdateList.
	/// </summary>
	public static Mode gMode;

	public parts_equip_small_description _parts_equip_small_description;
	public parts_item_small_description _parts_item_small_description;
	public parts_material_small_description _parts_material_small_description;
	public parts_skill_small_description _parts_skill_small_description;

	public override void UpdateList()
	{
		// Clearing first keeps a rebuild from adding rows to those already shown.
		_NewScrollControllerDic["scr_reward_plate"].Clear();

		switch (gMode)
		{
		    // Each case reads a different record type, but all are handed straight to the same
		    // scroll controller as element data.
		    case Mode.event_medal_reward:
		    {
		    	IList<MEventExchangeInfo> eventReward = DatabaseHelper.GetMEventExchangeInfo( UserDataManager.gEventId );
		    	for (int i = 0; i < eventReward.Count; i++)
		    	{
		    		_NewScrollControllerDic["scr_reward_plate"].CreateNewScrollElement(eventReward[i]);
		    	}
		    	break;
		    }
		    case Mode.event_ranking_reward:
		    {
		    	IList<MEventRankingInfo> eventReward = DatabaseHelper.GetMEventRankingInfo(UserDataManager.gEventId);
		    	for (int i = 0; i < eventReward.Count; i++)
		    	{
		    		_NewScrollControllerDic["scr_reward_plate"].CreateNewScrollElement(eventReward[i]);
		    	}
		    	break;
		    }
		    case Mode.normal_ranking_reward:
		    {
		    	IList<MNormalRankingInfo> eventReward = DatabaseHelper.GetMNormalRankingInfo();
		    	for (int i = 0; i < eventReward.Count; i++)
		    	{
		    		_NewScrollControllerDic["scr_reward_plate"].CreateNewScrollElement(eventReward[i]);
		    	}
		    	break;
		    }
		    case Mode.normal_achievement_reward:
		    {
		    	IList<MNormalAchievementInfo> eventReward = DatabaseHelper.GetMNormalAchievementInfo();
		    	for (int i = 0; i < eventReward.Count; i++)
		    	{
		    		_NewScrollControllerDic["scr_reward_plate"].CreateNewScrollElement(eventReward[i]);
		    	}
		    	break;
		    }
		}
	}

	/// <summary>
	/// Tweens alpha from 0 to 1 over 0.15 seconds, writing the widget's alpha on every step; the
	/// first frame starts fully transparent.
	/// </summary>
	public void reward_plate_list_transition()
	{
		// The widget component is looked up on first use and reused after that.
		if(uiWidget == null){
			uiWidget = GetComponent<UIWidget>();
		}
		LeanTween.value( gameObject, ( float val ) =>
		{
			uiWidget.alpha = val;
		}, 0f, 1f, 0.15f );
	}

	private UIWidget uiWidget;
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		// The list is built before the popups are looked up; the popups are only needed once an
		// icon is clicked.
		UpdateList();

		// Each popup is looked up by name only if it is not already assigned, then hidden so none
		// shows until an icon is clicked.
		if (!_parts_equip_small_description)
		{
			_parts_equip_small_description = GetParts<parts_equip_small_description>("parts_equip_small_description");
		}
		_parts_equip_small_description.SetActive(false);

		if (!_parts_item_small_description)
		{
			_parts_item_small_description = GetParts<parts_item_small_description>("parts_item_small_description");
		}
		_parts_item_small_description.SetActive(false);

		if (!_parts_material_small_description)
		{
			_parts_material_small_description = GetParts<parts_material_small_description>("parts_material_small_description");
		}
		_parts_material_small_description.SetActive(false);

		if (!_parts_skill_small_description)
		{
			_parts_skill_small_description = GetParts<parts_skill_small_description>("parts_skill_small_description");
		}
		_parts_skill_small_description.SetActive(false);

		// The handlers are set through static calls on the generic icon type, not on single icons,
		// so they apply to icons of that type in general.
		parts_icon<parts_equip_icon>.SetOnClick( OnClickEquip );
		parts_icon<parts_equip_icon>.SetOnLongClick( OnLongClickEquip );
		parts_icon<parts_item_icon>.SetOnClick( OnClickItem );
		parts_icon<parts_material_icon>.SetOnClick( OnClickMaterial );
		parts_icon<parts_skill_icon>.SetOnClick( OnClickSkill );
	}

	public void OnLongClickEquip( parts_equip_icon aPartsEquipIcon )
	{
		DialogManager.OpenEquipDetail(aPartsEquipIcon._MEquip, false, null);
	}

	/// <summary>
	/// Toggles the shared equipment popup next to the tapped icon; a second tap on the same icon
	/// closes it.
	/// </summary>
	public void OnClickEquip( parts_equip_icon aPartsEquipIcon )
	{	
		aPartsEquipIcon.TogglePopUp( _parts_equip_small_description, false, false );
	}

	public void OnClickItem( parts_item_icon aPartsItemIcon )
	{
		aPartsItemIcon.TogglePopUp( _parts_item_small_description );
	}

	public void OnClickMaterial( parts_material_icon aPartsMaterialIcon )
	{
		aPartsMaterialIcon.TogglePopUp( _parts_material_small_description );
	}

	public void OnClickSkill( parts_skill_icon aPartsSkillIcon )
	{
		aPartsSkillIcon.TogglePopUp( _parts_skill_small_description );
	}

    /// <summary>
    /// Left empty because this class overrides UpdateList to do the building.
    /// </summary>
    public override void UpdateListSub()
    {
        
    }
}
