/*
 * Pools SaintBrightChildSkillFx shots and a flash object, each started after its own delay.
 * StopShot deactivates every shot, whether it is active or not.
 */
using System.Linq;

public class SaintBrightSkillFx : BaseSkillFx
{
	public SaintBrightChildSkillFx[] _shotFxList;

	public UnityEngine.GameObject _flashObj;

	public float _delayShot;

	public float _delayFlash;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		foreach (SaintBrightChildSkillFx saintBrightChildSkillFx in _shotFxList)
		{
			saintBrightChildSkillFx.Init(player, skillId, slot_no, lv);
		}
	}

	public void StartShot()
	{
		this.WaitThenCallbackRoutine(_delayShot, delegate
		{
			// Takes the first idle shot. First throws when every shot is in use.
			SaintBrightChildSkillFx saintBrightChildSkillFx = _shotFxList.First((SaintBrightChildSkillFx fx) => !fx.gameObject.activeSelf);
			saintBrightChildSkillFx.gameObject.SetActive(value: true);
		});
	}

	public void StopShot()
	{
		foreach (SaintBrightChildSkillFx saintBrightChildSkillFx in _shotFxList)
		{
			saintBrightChildSkillFx.Deactivate();
		}
	}

	public void StartFlash()
	{
		this.WaitThenCallbackRoutine(_delayFlash, delegate
		{
			// The flash is only switched on here.
			_flashObj.SetActive(value: true);
		});
	}
}
