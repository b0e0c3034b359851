/// <summary>
/// Drives the base-skill and material-skill sub-parts of a compositing panel, which are fetched in
/// AwakeRun. Each enable hides the material slot, the plus sprite and the gold cost. The
/// SetBaseSkill overloads fill the base icon and name from a skill or an equip slot and highlight
/// the base bracket; SetShowPlus(true) moves the highlight to the material bracket.
/// SetMaterialSkill prices the material as the gold of record "1" times count times skill level,
/// e.g. 100 × 3 × 2 = 600. It shows icon, name and cost only when aSetIcon is true and returns the
/// cost either way. UnselectMaterial hides the cost and name, and hides the slot only when
/// aTransition is set.
/// </summary>
public class parts_skill_composition_left : UIParts2 
{
	public parts_skill_composition_origin_skill _PartsSkillCompositionOriginSkill;
	public parts_skill_composition_material_skill _PartsSkillCompositionMaterialSkill;

	public UnityEngine.GameObject _GoMaterialSkill;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		_PartsSkillCompositionOriginSkill = GetParts<parts_skill_composition_origin_skill>("parts_skill_composition_origin_skill");
		_PartsSkillCompositionMaterialSkill = GetParts<parts_skill_composition_material_skill>("parts_skill_composition_material_skill");
		
		_PartsSkillCompositionMaterialSkill._PartsGold.SetActiveTransition(false);
	}
	
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		
		_PartsSkillCompositionMaterialSkill.SetActiveTransition(false);
		_UISpriteDic["Spr_Plus"].gameObject.SetActive(false);
		
		_PartsSkillCompositionMaterialSkill._PartsGold.SetActiveTransition(false);
	}

	public void SetBaseBracket()
	{
		_PartsSkillCompositionOriginSkill._PartsBracketBase.SetActiveTransition(true);
		_PartsSkillCompositionMaterialSkill._PartsBracketMaterial.SetActiveTransition(false);
	}

	public void SetMaterialBracket()
	{
		_PartsSkillCompositionOriginSkill._PartsBracketBase.SetActiveTransition(false);
		_PartsSkillCompositionMaterialSkill._PartsBracketMaterial.SetActiveTransition(true);
	}

	public void SetShowPlus(bool aActive)
	{
		_UISpriteDic["Spr_Plus"].gameObject.SetActive(aActive);
		if(aActive)
		{
			SetMaterialBracket();
		}
	}

	public void SetBaseSkill(TUserSkill aTUserSkill)
	{
		_PartsSkillCompositionOriginSkill._PartsSkillIconBase.Reset();
		_PartsSkillCompositionOriginSkill._PartsSkillIconBase.SetTUserSkill(aTUserSkill);
		_PartsSkillCompositionOriginSkill._PartsSkillIconBase.SetShowLabel(false);
		_PartsSkillCompositionOriginSkill._PartsCommonLabelBase.SetLabel(aTUserSkill.Skill.name);
		SetBaseBracket();
	}
	
	public void SetBaseSkill(TUserEquipSlot aTUserEquipSlot)
	{
		_PartsSkillCompositionOriginSkill._PartsSkillIconBase.Reset();
		_PartsSkillCompositionOriginSkill._PartsSkillIconBase.SetTUserEquipSlot(aTUserEquipSlot);
		_PartsSkillCompositionOriginSkill._PartsSkillIconBase.SetShowLabel(false);
		_PartsSkillCompositionOriginSkill._PartsCommonLabelBase.SetLabel(aTUserEquipSlot.Skill.name);
		SetBaseBracket();
	}

	public int SetMaterialSkill(TUserSkill aTUserSkill, int aCnt, bool aSetIcon, bool aTransition)
	{
		if(aSetIcon)
		{
			if(aTransition)
			{
				_PartsSkillCompositionMaterialSkill.SetActiveTransition(true);
			}
			
			_PartsSkillCompositionMaterialSkill._PartsSkillIconMaterial.Reset();
			_PartsSkillCompositionMaterialSkill._PartsSkillIconMaterial.SetTUserSkill(aTUserSkill);
			_PartsSkillCompositionMaterialSkill._PartsSkillIconMaterial.SetLabel("x " + aCnt.ToString());

			_PartsSkillCompositionMaterialSkill._PartsCommonLabelMaterial.SetActiveTransition(true);
			_PartsSkillCompositionMaterialSkill._PartsCommonLabelMaterial.SetLabel(aTUserSkill.Skill.name);
		}

		int requiredGold = DatabaseHelper.GetMaterialCompositeTermById("1").gold * aCnt * aTUserSkill.lv;
		if(aSetIcon)
		{
			_PartsSkillCompositionMaterialSkill._PartsGold.SetActiveTransition(true);
			_PartsSkillCompositionMaterialSkill._PartsGold.SetGold("合成費用", requiredGold);
		}
		return requiredGold;
	}

	public void UnselectMaterial(bool aTransition)
	{
		if(aTransition)
		{
			_PartsSkillCompositionMaterialSkill.SetActiveTransition(false);
		}
		_PartsSkillCompositionMaterialSkill._PartsGold.SetActiveTransition(false);
		_PartsSkillCompositionMaterialSkill._PartsCommonLabelMaterial.SetActiveTransition(false);
	}
}
