/*
 * Sets the button delay from _delayTimeToApply during Init. It can also stop the line particles
 * and hide their object one second later, so that emitted particles can finish.
 */
using UnityEngine;

public class AttackUp3SkillFx : BaseSkillFx {
	public ParticleSystem _linePartycleSystem;
    public float _delayTimeToApply;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        _delayTimeForOnButton = _delayTimeToApply;
    }

	public void StopLinePartycle()
	{
		_linePartycleSystem.Stop();
		LeanTween.delayedCall(1f, () =>
		{
            _linePartycleSystem.gameObject.SetActive(false);
		});
	}
}
