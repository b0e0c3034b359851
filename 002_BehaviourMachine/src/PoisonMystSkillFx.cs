/*
 * Holds a pool of PoisonMystChildSkillFx. StartShot enables the first idle child after _delayShot,
 * and StopShot deactivates every active child.
 */
using System.Linq;

public class PoisonMystSkillFx : BaseSkillFx
{
	public float _delayShot = 0.7f;

	public PoisonMystChildSkillFx[] childFxList;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		foreach (PoisonMystChildSkillFx poisonMystChildSkillFx in childFxList)
		{
			poisonMystChildSkillFx.Init(player, skillId, slot_no, lv);
		}
	}

	public void StartShot()
	{
		this.WaitThenCallbackRoutine(_delayShot, delegate
		{
			// First throws if every child is already active, so the pool size caps how many shots
			// can overlap.
			PoisonMystChildSkillFx poisonMystChildSkillFx = childFxList.First((PoisonMystChildSkillFx fx) => !fx.gameObject.activeSelf);
			poisonMystChildSkillFx.gameObject.SetActive(value: true);
		});
	}

	public void StopShot()
	{
		foreach (PoisonMystChildSkillFx poisonMystChildSkillFx in childFxList)
		{
			if (poisonMystChildSkillFx.gameObject.activeSelf)
			{
				poisonMystChildSkillFx.Deactivate();
			}
		}
	}
}
