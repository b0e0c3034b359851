/*
 * Impact effect for an axe or staff skill: it hides the weapon collider group on wake and, when
 * asked, shakes the camera 0.1 seconds later.
 */
using UnityEngine;


/// <summary>
/// 斧・杖のインパクト
/// </summary>
public class AxeImpactSkillFx : BaseSkillFx
{
	protected override void Awake()
	{
		base.Awake();

		_WeaponCollGroup.gameObject.SetActive(false);
	}

	public void ShakeCamera()
	{
		// 即だと決まって表示領域外になる?
		LeanTween.delayedCall(gameObject, 0.1f, () =>
		{
			SingletonExecInEditNoLateUpdate<CameraController>.instance._CameraShaker.DoShake(0.5f, 0.05f);
		});
	}
}
