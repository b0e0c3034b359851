/*
 * Owns one NekoRushChildSkillFx. It initialises the child with the same player and skill data and
 * hides it, ThrowFish restarts it, and cancel calls are passed through.
 */
using UnityEngine;

public class NekoRushSkillFx : BaseSkillFx
{
	[SerializeField]
	private NekoRushChildSkillFx _childFx;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		_childFx.Init(player, skillId, slot_no, lv);
		_childFx.gameObject.SetActive(value: false);
	}

	public void ThrowFish()
	{
		if (_childFx.gameObject.activeSelf)
		{
			_childFx.gameObject.SetActive(value: false);
		}
		_childFx.StartFx();
	}

	public override void CancelEffect(BattleCharacter target)
	{
		base.CancelEffect(target);
		_childFx.CancelEffect(target);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// A child still parented here is destroyed along with this object. A child that StartFx
		// left detached in the world is destroyed explicitly.
		if (_childFx.gameObject != null && _childFx.transform.parent != base.transform)
		{
			Object.Destroy(_childFx.gameObject);
		}
	}
}
