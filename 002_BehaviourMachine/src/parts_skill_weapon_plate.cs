/*
 * Displays one equipment entry in the scrolling skill-set list: an equipment icon plus up to four
 * slot icons, filled from a TUserEquipSelect. Substantiate binds the entry when the element is
 * shown, and UnSubstantiate drops the select marker when a selected entry leaves view. Clicking a
 * slot icon records the equipment and slot in static fields of parts_body_skill_set2 and
 * parts_body_skill_composition2. It also marks that slot in the shared T_USER_EQUIP_SELECT_LIST
 * and arms the exec button with the entry's callback. SetSkillSetConfirm draws the same layout
 * with every collider disabled.
 */
using UnityEngine;
using System;

public class parts_skill_weapon_plate : UINewScrollElementParts {

	public parts_equip_icon equipIcon;
	/// <summary>
	/// These are filled with parts_skill_icon_1 to parts_skill_icon_4; slot lists are drawn into
	/// them by index.
	/// </summary>
	public parts_skill_icon[] skillIcons = new parts_skill_icon[4];

	TUserEquipSelect tUserEquipSelect;

	TUserEquipSlot selectEquipSlot;

	parts_skill_small_description skillSmallDescription;
	parts_equip_small_description equipSmallDescription;

	TUserEquip tUserEquip;

	parts_select_icon selectIcon;

	/// <summary>
	/// Taken from TUserEquipSelect.iconAction and run when the exec button is pressed after a slot
	/// click.
	/// </summary>
	private Action clickAction;

	/// <summary>
	/// Looks up the icons and hides them until Substantiate runs. Click handlers are registered
	/// through calls on the icon types, not on individual icons.
	/// </summary>
	protected override void OnEnableRun()
	{
		base.OnEnableRun();

		equipIcon = GetParts<parts_equip_icon>("parts_equip_icon");
		equipIcon.gameObject.SetActive(false);

		for (int i = 0; i < skillIcons.Length; i++) {
			skillIcons[i] = GetParts<parts_skill_icon>("parts_skill_icon_" + (i+1));
			skillIcons[i].gameObject.SetActive(false);
		}

		parts_skill_icon.SetOnClick(OnClickSkill);

		parts_equip_icon.SetOnClick(OnClickEquip);
		parts_equip_icon.SetOnLongClick(OnLongClickEquip);
	}

	/// <summary>
	/// Data of any other type is ignored, leaving the element as it was.
	/// </summary>
	public override void Substantiate(object aObj) {
		if (!(aObj is TUserEquipSelect)) {
			return;
		}

		tUserEquipSelect = (TUserEquipSelect)aObj;

		tUserEquip = ((TUserEquipSelect)aObj).equipIconData._TUserEquip;

		selectIcon = ((TUserEquipSelect)aObj).selectIcon;

		clickAction = ((TUserEquipSelect)aObj).iconAction;

		skillSmallDescription = ((TUserEquipSelect)aObj).skillSmallDescription;
		equipSmallDescription = ((TUserEquipSelect)aObj).equipSmallDescription;

		equipIcon.gameObject.SetActive(true);
		equipIcon.SetTUserEquip(((TUserEquipSelect)aObj).equipIconData);
		equipIcon.SetEquipIconDataInternal();

		// A nonzero position_id selects the BG_EquipSkill background; zero selects
		// BG_NoEquipSkill.
		if (tUserEquip.position_id != 0) {
			_SwitcherRootDic["swt_BG"].Activate("BG_EquipSkill");
		} else {
			_SwitcherRootDic["swt_BG"].Activate("BG_NoEquipSkill");
		}


		var tUserEquipSlotList = tUserEquip.GetEquipSlotListAll();

		// One icon is shown per slot; a slot with skill_id 0 is drawn through SetNoSkill. While
		// the composition screen's flag is set, only filled slots keep their collider enabled.
		for (int i = 0; i < tUserEquipSlotList.Count; i++) {
			skillIcons[i].gameObject.SetActive(true);

			if (tUserEquipSlotList[i].skill_id != 0) {
				skillIcons[i].SetTUserEquipSlot(tUserEquipSlotList[i]);

				if (parts_body_skill_composition2.SKILL_COMPOSITION_FLAG) {
					skillIcons[i].GetComponentInChildren<BoxCollider>().enabled = true;
				}

			} else {
				skillIcons[i].SetTUserEquipSlotNoSkillSlot(tUserEquipSlotList[i]);
				skillIcons[i].SetNoSkill();

				if (parts_body_skill_composition2.SKILL_COMPOSITION_FLAG) {
					skillIcons[i].GetComponentInChildren<BoxCollider>().enabled = false;
				}
			}
		}

		// selectSlotNumber is 1-based, with 0 meaning none; for example, 2 marks skillIcons[1].
		// This restores the marker when a recycled element shows the selected entry.
		if (tUserEquipSelect.selectSlotNumber != 0) {
			selectIcon.SetSkillIconSelect(skillIcons[tUserEquipSelect.selectSlotNumber - 1]);
		}
	}

	public override void UnSubstantiate(object aObj) {
		base.UnSubstantiate(aObj);

		if (!(aObj is TUserEquipSelect)) {
			return;
		}

		tUserEquipSelect = aObj as TUserEquipSelect;

		// Only an entry holding a selection disposes the shared marker when it leaves view.
		if (tUserEquipSelect.selectSlotNumber != 0) {
			selectIcon.Dispose();
		}
	}

	public void OnClickSkill(parts_skill_icon aPartsSkillIcon)
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

		selectEquipSlot = aPartsSkillIcon._TUserEquipSlot;

		selectIcon.SetSkillIconSelect(aPartsSkillIcon);

		// The entry whose equipment id owns this slot gets the slot's no, and every other entry is
		// reset to 0, so marker restoration in Substantiate follows the latest click.
		foreach (var t in parts_SkillPlate_Horizon_list.T_USER_EQUIP_SELECT_LIST) {
			if (t.equipIconData._TUserEquip.id != selectEquipSlot.tUserEquip.id) {
				t.selectSlotNumber = 0;
			} else {
				t.selectSlotNumber = selectEquipSlot.no;
			}
		}
		// The description popup is toggled only for slots that hold a skill.
		if (selectEquipSlot.Skill != null) {
		aPartsSkillIcon.TogglePopUp(skillSmallDescription);
		}
		parts_body_skill_set2.SELECT_T_USER_EQUIP = selectEquipSlot.GetTUserEquip();
		// Assigning through this property raises the change flag, so parts_body_skill_set2
		// refreshes its left panel on its next update.
		parts_body_skill_set2.SELECT_T_USER_EQUIP_SLOT = selectEquipSlot;
		parts_body_skill_composition2.SELECT_T_USER_EQUIP_SLOT = selectEquipSlot;

		TownUIManager.instance.SetExecButton("決定", OnClickExecButton);
	}

	public void OnLongClickEquip(parts_equip_icon aPartsEquipIcon) {
		// The detail dialog opens from a Util.WaitFrame coroutine started on GameCoreRoot, so the
		// coroutine is tied to that object rather than to this element.
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitFrame(() => {
			DialogManager.OpenEquipDetail(aPartsEquipIcon._TUserEquip, false, null);
		}));
	}

	public void OnClickEquip(parts_equip_icon aPartsEquipIcon) {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

		aPartsEquipIcon.TogglePopUp(equipSmallDescription, false, false);
	}

	private void OnClickExecButton()
	{
		clickAction();
	}

	/// <summary>
	/// Draws the equipment and its slots like Substantiate, but with the equip icon's and every
	/// slot icon's collider disabled, and it touches no selection, marker or click state.
	/// </summary>
	public void SetSkillSetConfirm(TUserEquip tUserEquip) {
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitFrame(() => {
			equipIcon.gameObject.SetActive(true);
			equipIcon.SetTUserEquip(tUserEquip);
			equipIcon.GetComponentInChildren<BoxCollider>().enabled = false;

			if (tUserEquip.position_id != 0) {
				_SwitcherRootDic["swt_BG"].Activate("BG_EquipSkill");
			} else {
				_SwitcherRootDic["swt_BG"].Activate("BG_NoEquipSkill");
			}

			var tUserEquipSlotList = tUserEquip.GetEquipSlotListAll();

			for (int i = 0, max = tUserEquipSlotList.Count; i < max; i++) {
				skillIcons[i].gameObject.SetActive(true);
				if (tUserEquipSlotList[i].skill_id != 0) {
					skillIcons[i].SetTUserEquipSlot(tUserEquipSlotList[i]);
					skillIcons[i].GetComponentInChildren<BoxCollider>().enabled = false;
				} else {
					skillIcons[i].SetTUserEquipSlotNoSkillSlot(tUserEquipSlotList[i]);
					skillIcons[i].SetNoSkill();
					skillIcons[i].GetComponentInChildren<BoxCollider>().enabled = false;
				}
			}
		}));
	}
}
