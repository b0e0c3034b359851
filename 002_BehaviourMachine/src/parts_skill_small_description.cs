/*
 * Shows skill details through a child skill info part. It accepts a master skill, a user skill or
 * an equipment slot, and each overload also records the underlying MSkill in _MSkill. For a user
 * skill or slot, that MSkill is read from its Skill property.
 */
using UnityEngine;

public class parts_skill_small_description : parts_popup
{
	public MSkill _MSkill;
	public TUserSkill _TUserSkill;
	public TUserEquipSlot _TUserEquipSlot;
	public parts_skill_info _PartsSkillInfo;
	
	//Init
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		
		//Get
		if(_PartsSkillInfo == null) {
			// The lookup runs on enable only when no reference is assigned in the inspector.
			_PartsSkillInfo = GetParts<parts_skill_info>("parts_skill_info");
		}
	}
	//Close
	protected override void OnClose()
	{
	}
	
	public void SetDescription( MSkill aMSkill )
	{
		gameObject.SetActive(true);
		
		_MSkill = aMSkill;
		
		_PartsSkillInfo.SetMSkill( _MSkill );
	}
	public void SetDescription( TUserSkill aTUserSkill )
	{
		gameObject.SetActive(true);
		
		_TUserSkill = aTUserSkill;
		// aTUserSkill must be non-null because its Skill is read here.
		_MSkill = _TUserSkill.Skill;
		
		_PartsSkillInfo.SetTUserSkill( _TUserSkill );
	}
	public void SetDescription( TUserEquipSlot aTUserEquipSlot )
	{
		gameObject.SetActive(true);
		
		_TUserEquipSlot = aTUserEquipSlot;
		// aTUserEquipSlot must be non-null because its Skill is read here.
		_MSkill = _TUserEquipSlot.Skill;
		
		_PartsSkillInfo.SetTUserEquipSlot( _TUserEquipSlot );
	}
}
