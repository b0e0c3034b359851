/*
 * Owns the slash root and the aura. Init passes setup to both and links the aura to the player's
 * weapon hand, StartStockSlash enables both, and a weapon change or a cancel deactivates them. For
 * sync it sends the root's remaining time and each active slash under numbered keys, and it
 * forwards received data to the aura and the root.
 */
using System.Collections.Generic;
using UnityEngine;

public class StockSlashSkillFx : BaseSkillFx
{
	public StockSlashChildRootSkillFx _slashesRoot;
	public StockSlashChildAuraSkillFx _aura;

	public LinkTransform _auraLink;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);

		_slashesRoot.Init(player, skillId, slot_no, lv);
		_aura.Init(player, skillId, slot_no, lv);

		_auraLink._TraTarget	= player._weaponHand;
	}

	public void StartStockSlash()
	{
		_slashesRoot.gameObject.SetActive(true);
		_aura.gameObject.SetActive(true);
	}

	public override void WeaponChange()
	{
		base.WeaponChange();

		// _isMainEquiped - 메인 장착

		var isStillMain = (_Player._activeSkillInfoMain.skillId == _SkillData.id);
		// Deactivates both when the main-equip state no longer matches whether this skill is the
		// main active skill.
		if (_Player._PlayerEvents._isMainEquiped != isStillMain)
		{
			_slashesRoot.Deactivate();
			_aura.Deactivate();
		}
	}

	public override void CancelEffectAll()
	{
		base.CancelEffectAll();

		_slashesRoot.Deactivate();
		_aura.Deactivate();
	}

	public override void SyncCurrentFxState(Dictionary<string, object> data = null)
	{
		if (!gameObject.activeSelf)
			return;

		// Nothing is sent once the root's countdown has ended.
		if (_slashesRoot.FxTimer <= 0)
			return;
		
		if (data == null)
			data = new Dictionary<string, object>();

		data.Add("remain_time", _slashesRoot.FxTimer);

		var slashStateList = _slashesRoot.GetCurrentActiveSlashStateList();
		for (var i = 0; i < slashStateList.Count; i++)
		{
			var slashState = slashStateList[i];
			var key = "slash_state_" + i;
			data.Add(key, slashState);
		}

		base.SyncCurrentFxState(data);
	}

	public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
	{
		_aura.ReceiveCurrentFxSync(data);
		_slashesRoot.ReceiveCurrentFxSync(data);
	}
}
