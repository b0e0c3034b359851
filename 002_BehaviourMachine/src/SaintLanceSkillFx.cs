/*
 * The child class overrides OnEnable and OnDisable only to call the base versions, so both classes
 * behave like their arm-aura common bases.
 */
using UnityEngine;

/// <summary>
/// 聖匠の剛槍スキルのスキルエフェクト
/// </summary>
public class SaintLanceChildSkillFx : ArmAuraCommonChildSkillFx
{
	/// <summary>有効時のイベント</summary>
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	/// <summary>無効時のイベント</summary>
	protected override void OnDisable()
	{
		base.OnDisable();
	}
}

public class SaintLanceSkillFx : ArmAuraCommonSkillFx { }
