/*
 * Enables all ShockStingerChildSkillFx shots together after _shotDelayTime and shows a start
 * effect after its own delay. One state-machine event shuts the shots down early. Shots may be
 * detached from this object, so OnDestroy destroys them explicitly.
 */
using UnityEngine;

public class ShockStingerSkillFx : BaseSkillFx
{
	public ShockStingerChildSkillFx[] _Shots;

	public GameObject _WaveStartFx;

	public float _shotDelayTime;

	public float _startFxDelayTime;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		foreach (ShockStingerChildSkillFx shockStingerChildSkillFx in _Shots)
		{
			shockStingerChildSkillFx.Init(player, skillId, slot_no, lv);
		}
	}

	public void StartShot()
	{
		// Both timers are separate LeanTween jobs tied to this object.
		LeanTween.delayedCall(base.gameObject, _startFxDelayTime, (System.Action)delegate
		{
			_WaveStartFx.SetActive(value: true);
		});
		LeanTween.delayedCall(base.gameObject, _shotDelayTime, (System.Action)delegate
		{
			foreach (ShockStingerChildSkillFx shockStingerChildSkillFx in _Shots)
			{
				shockStingerChildSkillFx.gameObject.SetActive(value: true);
			}
		});
	}

	protected override void OnAnyStateTransition(BehaviourMachine.StateTransition transition)
	{
		base.OnAnyStateTransition(transition);
		// Only this one transition id stops the shots early.
		if (transition.eventID == -2104700841)
		{
			foreach (ShockStingerChildSkillFx shockStingerChildSkillFx in _Shots)
			{
				if (shockStingerChildSkillFx.gameObject != null)
				{
					shockStingerChildSkillFx.Deactivate();
				}
			}
		}
	}

	protected override void OnDestroy()
	{
		foreach (ShockStingerChildSkillFx shockStingerChildSkillFx in _Shots)
		{
			if (shockStingerChildSkillFx.gameObject != null)
			{
				Object.Destroy(shockStingerChildSkillFx.gameObject);
			}
		}
	}
}
