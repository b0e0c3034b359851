/*
 * ComboUpChildSkillFx and ComboUpSkillFx take all of their behaviour from the arm-aura common
 * bases.
 */
using UnityEngine;

/// <summary>
/// 活性永続の指輪スキルのスキルエフェクト
/// </summary>
public class ComboUpChildSkillFx : ArmAuraCommonChildSkillFx
{
}

public class ComboUpSkillFx : ArmAuraCommonSkillFx { }
