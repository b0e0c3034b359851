/*
 * Resolves the master skill for skill_id on first access and keeps it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserSkill : BaseTUserSkill
{
	private MSkill _skill;
	public MSkill Skill {
		get {
			if (_skill == null) {
				_skill = DatabaseHelper.GetMSkillById (skill_id.ToString ());
			}
			return _skill;
		}
	}
}
