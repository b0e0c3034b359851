/*
 * Drops stitches one at a time into random cells of a grid beside the player. Init builds the cell
 * list once. Each run copies that list and removes cells as they are used, so no two stitches
 * share a cell in one run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShadowStitchSkillFx : BaseSkillFx
{
	public ShadowStitchChildSkillFx[] _Stitches;

	private List<Vector3> _gridPosList;

	private float _gridScaleRatio = 2f;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		foreach (ShadowStitchChildSkillFx shadowStitchChildSkillFx in _Stitches)
		{
			shadowStitchChildSkillFx.Init(player, skillId, slot_no, lv);
		}
		_gridPosList = new List<Vector3>();
		// Builds a row-major 4 by 4 grid spaced _gridScaleRatio apart, with one cell per stitch.
		// Five stitches get (0,0), (2,0), (4,0), (6,0) and (0,2).
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				if (_Stitches.Length > _gridPosList.Count)
				{
					Vector3 item = new Vector3(j * _gridScaleRatio, i * _gridScaleRatio, 0f);
					_gridPosList.Add(item);
				}
			}
		}
	}

	public void StartFallingStitches()
	{
		// Runs on the player, so the sequence does not depend on whether this object is active.
		base._Player.StartCoroutine(StartFallingStitchesRoutine());
	}

	private IEnumerator StartFallingStitchesRoutine()
	{
		// Position and facing are read once, so later stitches land relative to where the player
		// stood at the start.
		Vector3 player_pos = base._Player.transform.position;
		float dir = base._Player._direction;
		List<Vector3> gridList = new List<Vector3>(_gridPosList);
		foreach (ShadowStitchChildSkillFx stitch in _Stitches)
		{
			// The upper bound of the integer Range is exclusive, so any remaining cell may be picked.
			int rand = Random.Range(0, gridList.Count);
			stitch.gameObject.SetActive(value: true);
			stitch.SetPositionAndRotation(player_pos, gridList[rand], dir);
			gridList.RemoveAt(rand);
			// Waits 0.2 s between stitches.
			yield return new WaitForSeconds(0.2f);
		}
	}

	public void StopFallingStitches()
	{
		foreach (ShadowStitchChildSkillFx shadowStitchChildSkillFx in _Stitches)
		{
			shadowStitchChildSkillFx.Deactivate();
		}
	}
}
