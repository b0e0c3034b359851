/*
 * Hosts either a material icon or a skill icon behind the swt_icon switcher. Each setter shows the
 * switcher and activates the matching branch at once. It then hands the child lookup and data
 * setup to a zero-delay callback run through GameCoreRoot. The child part is found on first use
 * and cached for later calls. Clear only hides the switcher; the cached children and their data
 * stay.
 */
using UnityEngine;

public class parts_material_and_skill_icon : UIParts2
{
	private parts_material_icon _PartsMaterialIcon;
	private parts_skill_icon _PartsSkillIcon;

	public void SetMaterialIcon(MMaterial mMaterial, int materialNum)
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
		_SwitcherRootDic["swt_icon"].Activate("material");
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, () => 
		{
			// Unity's object check also redoes the lookup if a cached child has been destroyed.
			if (!_PartsMaterialIcon) _PartsMaterialIcon = this.GetParts<parts_material_icon>("parts_material_icon");
			_PartsMaterialIcon.SetMMaterialNum(mMaterial, materialNum);
		});
	}

	public void SetSkillIcon(MSkill mSkill)
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
		_SwitcherRootDic["swt_icon"].Activate("skill");
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, () => 
		{
			if (!_PartsSkillIcon) _PartsSkillIcon = this.GetParts<parts_skill_icon>("parts_skill_icon");
			_PartsSkillIcon.SetMSkill(mSkill);
		});
	}

	public void SetTUserSkillIcon(TUserSkill tUserSkill)
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
		_SwitcherRootDic["swt_icon"].Activate("skill");
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, () => 
		{
			if (!_PartsSkillIcon) _PartsSkillIcon = this.GetParts<parts_skill_icon>("parts_skill_icon");
			_PartsSkillIcon.SetTUserSkill(tUserSkill);
		});
	}

	/// <summary>
	/// An equip slot uses the skill branch and the same cached skill icon.
	/// </summary>
	public void SetTUserEquipSlotIcon(TUserEquipSlot tUserEquipSlot)
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(true);
		_SwitcherRootDic["swt_icon"].Activate("skill");
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, () => 
		{
			if (!_PartsSkillIcon) _PartsSkillIcon = this.GetParts<parts_skill_icon>("parts_skill_icon");
			_PartsSkillIcon.SetTUserEquipSlot(tUserEquipSlot);
		});
	}

	public void Clear()
	{
		_SwitcherRootDic["swt_icon"].gameObject.SetActive(false);
	}
}
