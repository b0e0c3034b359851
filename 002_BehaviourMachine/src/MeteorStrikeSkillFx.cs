/*
 * Passes Init on to every child ball. StartFallingDarkBalls runs a coroutine on the player that
 * enables one child every 0.2 s, once per missile in the skill detail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeteorStrikeSkillFx : BaseSkillFx
{
	public MeteorStrikeChildSkillFx[] _DarkBalls;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);

		foreach (var dark in _DarkBalls)
			dark.Init(player, skillId, slot_no, lv);
	}

	public void StartFallingDarkBalls()
	{
		_Player.StartCoroutine(StartFallingDarkBallsRoutine());
	}

	private IEnumerator StartFallingDarkBallsRoutine()
	{
		var time = 0.2f;

		for (var i = 0; i < _SkillDetail1._SkillDetailData.missiles; i++)
		{
			// The index wraps, so 5 missiles with 3 balls enable balls 0, 1, 2, 0, 1.
			var index = i % _DarkBalls.Length;

			_DarkBalls[index].gameObject.SetActive(true);
			yield return new WaitForSeconds(time);
		}
	}

	protected override void OnDestroy()
	{
		foreach (var dark in _DarkBalls)
		{
			if (dark.gameObject != null)
				Destroy(dark.gameObject);
		}
	}
}
