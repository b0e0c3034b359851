/*
 * Attaches itself to the player while enabled and turns itself off after 30 seconds. On disable it
 * returns to its original parent and cancels that timer, so a re-enable starts a fresh 30 seconds.
 */
using UnityEngine;

public class AngelBreathChildSkillFx : BaseSkillFx {
	private Transform _DefaultParent;

	protected override void Awake()
	{
		base.Awake();

		_DefaultParent = transform.parent;
	}

	protected override void OnEnable()
	{
        base.OnEnable();
		
        transform.parent = _Player.transform;
        LeanTween.delayedCall(this.gameObject, 30f, () =>
        {
            this.transform.gameObject.SetActive(false);
        });
	}

	protected override void OnDisable()
	{
		base.OnDisable();

        transform.parent = _DefaultParent;

		LeanTween.cancel(this.gameObject);
    }
}
