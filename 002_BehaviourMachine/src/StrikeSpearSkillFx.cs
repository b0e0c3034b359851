/*
 * Switches the weapon collision group off in Awake, after base setup.
 */
using UnityEngine;

/// <summary>
/// ストライクスピアスキルのスキルエフェクト
/// </summary>
public class StrikeSpearSkillFx : BaseSkillFx
{
	protected override void Awake()
	{
		base.Awake();
		_WeaponCollGroup.gameObject.SetActive(false);
	}
}
