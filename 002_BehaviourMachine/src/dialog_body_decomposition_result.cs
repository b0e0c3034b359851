/*
 * Decomposition result body. Material icons are placed first, then skill icons, into eight
 * numbered slots, and unused slots are hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class dialog_body_decomposition_result : UIParts2 {

	private List<parts_material_and_skill_icon> partsMaterialAndSkillIcon = new List<parts_material_and_skill_icon>();


public void SetBody(MMaterial[] mMaterial, MSkill[] mSkill)
{
	int iconCount = 8;

	for (int i = 0; i < iconCount; i++)
	{
		partsMaterialAndSkillIcon.Add(GetParts<parts_material_and_skill_icon>("parts_material_and_skill_icon_" + (i + 1)));
	}

	// Null entries are skipped without taking a slot, so non-null materials and skills together
	// must not exceed eight. For example, 3 materials and 2 skills fill slots 0–4 and hide slots
	// 5–7.
	int iconIndex = 0;

	if (mMaterial != null)
	{
		for (int i = 0; i < mMaterial.Length; i++)
		{
			if (mMaterial[i] != null)
			{
				partsMaterialAndSkillIcon[iconIndex].SetMaterialIcon(mMaterial[i], mMaterial[i].num);
				iconIndex++;
			}
		}
	}

	if (mSkill != null)
	{
		for (int i = 0; i < mSkill.Length; i++)
		{
			if (mSkill[i] != null)
			{
				partsMaterialAndSkillIcon[iconIndex].SetSkillIcon(mSkill[i]);
				iconIndex++;
			}
		}
	}

	for (; iconIndex < iconCount; iconIndex++)
	{
		partsMaterialAndSkillIcon[iconIndex].gameObject.SetActive(false);
	}
}

	private IEnumerator WaitFlame( System.Action action = null )
	{
		yield return 0;
		if (action != null){
			action() ;
		}
		yield return 0;
	}
}
