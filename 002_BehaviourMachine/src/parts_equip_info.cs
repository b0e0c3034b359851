/*
 * Shows an equipment card with its name, level and up to four skill slots. Each Set method first
 * calls Init, which lazily collects the four slot parts, and then fills the card. SetMEquip works
 * from master data alone. SetFriendEquip combines master default slots with a friend's equipped
 * slots. SetTUserEquip uses the player's own equipment record and shows an unequipped state for
 * the empty sub, body or head sentinels. Every path indexes exactly four slots, so the list must
 * hold at least four entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class parts_equip_info : UIParts2
{
	public TUserEquip _TUserEquip;
	public MEquip _MEquip;
	public List<parts_skill_slot> _PartsSkillSlotList;
	public GameObject _GoLv;

	/// <summary>
	/// Used for unequipped items; it hides all four slots and the level row.
	/// </summary>
	private void SetEmpty()
	{
		for (int i = 0; i < 4; i++)
		{
			_PartsSkillSlotList[i].gameObject.SetActive(false);
		}
		_GoLv.SetActive(false);
	}

	private void Init()
	{
		if (_PartsSkillSlotList == null)
		{
			_PartsSkillSlotList = new List<parts_skill_slot>();
		}
		// The list is filled only while it is empty, from parts named "parts_skill_slot_0" through
		// "parts_skill_slot_3", so entries assigned in the inspector are kept.
		if (_PartsSkillSlotList.Count == 0)
		{
			for (int i = 0; i < 4; i++)
			{
				var skillSlot = GetParts<parts_skill_slot>("parts_skill_slot_" + i);
				_PartsSkillSlotList.Add(skillSlot);
			}
		}
	}

	public void SetMEquip(MEquip aMEquip)
	{
        _MEquip = aMEquip;

		Init();

		_UILabelDic["lbl_equip_name"].text = _MEquip.name;
		_GoLv.SetActive(true);
		// Master-only data has no user level, so the level is always shown as 1.
		_UILabelDic["lbl_lv_val"].text = "1";

        IList<MEquipSlotDefault> equip_slot_list = DatabaseHelper.GetEquipSlotDefault(_MEquip.id);
        for (int i = 0; i < 4; i++)
        {
            // A slot is used only when the default list has an entry at that index and its
            // skill_id is non-zero. The slot is then shown unless IsHiddenSkill is true, and it is
            // filled either way.
            if (i <= equip_slot_list.Count - 1 && equip_slot_list[i].skill_id != 0)
            {
                _PartsSkillSlotList[i].gameObject.SetActive(!equip_slot_list[i].IsHiddenSkill());
                _PartsSkillSlotList[i].SetMEquipSlotDefault(equip_slot_list[i]);
            }
            else
            {
                _PartsSkillSlotList[i].gameObject.SetActive(false);
            }
        }

    }

	/// <summary>
	/// フレンドの装備を表示
	/// </summary>
	/// <param name="aMEquip"></param>
	/// <param name="ep"></param>
	public void SetFriendEquip(MEquip aMEquip, EquipPosition ep)
	{
		// The name is set before the friend lookup, so an early return still leaves the name
		// showing.
		_MEquip = aMEquip;

		Init();

		_UILabelDic["lbl_equip_name"].text = _MEquip.name;
		_GoLv.SetActive(true);

		TUserEquipSlot[] main_equip_slot = null;
		TUserEquipSlot[] sub_equip_slot = null;
		TUserEquipSlot[] body_equip_slot = null;
		TUserEquipSlot[] head_equip_slot = null;
		TUserEquipSlot[] equipSelectSlt = null;
		int mainEquipLv = 1;
		int subEquipLv = 1;
		int bodyEquipLv = 1;
		int headEquipLv = 1;
		
		PublicUserData userdata = null;

		// Picks the friend-list entry whose id matches the detail view's user. When nothing
		// matches, it falls back to _TUserFriendList, and it returns if both are null.
		for(int i = 0;i < UserDataManager.instance._TUserFriendListList.Length;i++){
			if(parts_user_info_detail._userInfo != null){
				if(parts_user_info_detail._userInfo.id == UserDataManager.instance._TUserFriendListList[i].id){
					userdata = UserDataManager.instance._TUserFriendListList[i];
					break;
				}
			}
		}
		
		if(userdata == null){
			userdata = UserDataManager.instance._TUserFriendList;
		}
		
		if(userdata == null){
			return;
		}
		
		// Main slots and level are always read. The sub, body and head values are read only when
		// their slot arrays exist, so their levels stay 1 otherwise.
		main_equip_slot = userdata.main_equip_slot;
		mainEquipLv = userdata.mainEquip.EquipLv.lv;
		
		if(userdata.sub_equip_slot != null){
			sub_equip_slot = userdata.sub_equip_slot;
			subEquipLv = userdata.subEquip.EquipLv.lv;
		}
		
		if(userdata.body_equip_slot != null){
			body_equip_slot = userdata.body_equip_slot;
			bodyEquipLv = userdata.bodyEquip.EquipLv.lv;
		}
		
		if(userdata.head_equip_slot != null){
			head_equip_slot = userdata.head_equip_slot;
			headEquipLv = userdata.headEquip.EquipLv.lv;
		}
		
		// If ep matches none of the four positions, equipSelectSlt stays null and the level label
		// keeps its old text.
		if(ep == EquipPosition.main){
			equipSelectSlt = main_equip_slot;
			_UILabelDic["lbl_lv_val"].text = mainEquipLv.ToString();
		}
		
		if(ep == EquipPosition.sub){
			equipSelectSlt = sub_equip_slot;
			_UILabelDic["lbl_lv_val"].text = subEquipLv.ToString();
		}
		
		if(ep == EquipPosition.head){
			equipSelectSlt = head_equip_slot;
			_UILabelDic["lbl_lv_val"].text = headEquipLv.ToString();
		}
		
		if(ep == EquipPosition.body){
			equipSelectSlt = body_equip_slot;
			_UILabelDic["lbl_lv_val"].text = bodyEquipLv.ToString();
		}

		IList<MEquipSlotDefault> equip_slot_list = DatabaseHelper.GetEquipSlotDefault(_MEquip.id);
		for (int i = 0; i < 4; i++)
		{
			if (i <= equip_slot_list.Count - 1)
			{
				// 呪われたスキルを考慮 デフォルトで装備しているだけではズレる場合があるため
				if (equip_slot_list[i].active_flag == 3 || equip_slot_list[i].active_flag == 4)
				{
					// Default entries with active_flag 3 or 4 are always hidden, whatever the
					// friend has equipped.
					_PartsSkillSlotList[i].gameObject.SetActive(false);
				}
				else
				{
					_PartsSkillSlotList[i].gameObject.SetActive(true);
					// The friend's slot is passed only when their array has an entry at this
					// index; otherwise only the default entry is shown.
					if (equipSelectSlt != null && equipSelectSlt.Length - 1  >= i)
					{
						_PartsSkillSlotList[i].SetMEquipSlotDefault(equip_slot_list[i], equipSelectSlt[i]);
					}
					else
					{
						_PartsSkillSlotList[i].SetMEquipSlotDefault(equip_slot_list[i]);
					}
				}
			}
			else
			{
				_PartsSkillSlotList[i].gameObject.SetActive(false);
			}
		}
	}

	public void SetTUserEquip(TUserEquip aTUserEquip)
	{
		_TUserEquip = aTUserEquip;

		Init();

		// Each empty sentinel (sub, body, head) is matched by equip_id. No sentinel is checked for
		// main.
		if(aTUserEquip.equip_id == (TUserEquip.emptySub.equip_id))
		{
			_UILabelDic["lbl_equip_name"].text = "未装備";
			SetEmpty();
			return;
		}
		if (aTUserEquip.equip_id == (TUserEquip.emptyBody.equip_id))
		{
			_UILabelDic["lbl_equip_name"].text = "未装備";
			SetEmpty();
			return;
		}
		if (aTUserEquip.equip_id == (TUserEquip.emptyHead.equip_id))
		{
			_UILabelDic["lbl_equip_name"].text = "未装備";
			SetEmpty();
			return;
		}

		_UILabelDic["lbl_equip_name"].text = _TUserEquip.Equip.name;
		_GoLv.SetActive(true);
		_UILabelDic["lbl_lv_val"].text = _TUserEquip.EquipLv.lv.ToString();
		
		// Slots come from the user record itself, together with the equipment's position type.
		// Entries beyond four are ignored, and missing ones are hidden.
		var slotList = _TUserEquip.GetEquipSlotListAll();
		var type = _TUserEquip.GetEquipPositionType();

		for(int i = 0; i < 4; i++)
		{
			if(i <= slotList.Count - 1)
			{
				_PartsSkillSlotList[i].gameObject.SetActive(true);
				_PartsSkillSlotList[i].SetTUserEquipSlot(slotList[i], type);
			}
			else
			{
				_PartsSkillSlotList[i].gameObject.SetActive(false);
			}
		}
	}
}
