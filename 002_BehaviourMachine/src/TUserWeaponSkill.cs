/*
 * Derives a weapon skill's level and point bounds from one level row found by point, and reports
 * progress within that level. Whichever of level, min_point or max_point is read first fetches the
 * row. All three share it, so later changes to point do not refresh it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TUserWeaponSkill : BaseTUserWeaponSkill
{
	public int GetMaxPointAtCurretLv()
	{
		// Point span of the current level, e.g. min 100 and max 250 give 150.
		return this.max_point - this.min_point;
	}

	public int GetPointAtCurrentLv()
	{
		// Progress inside the level, e.g. min 100 and point 180 give 80.
		return this.point - this.min_point;
	}

    private MWeaponSkillLv _MWeaponSkillLv = null;
    public int level
    {
        get
        {
            if (this._MWeaponSkillLv == null)
            {
                this._MWeaponSkillLv = DatabaseHelper.GetWeaponSkillLvByPoint(this.point);
            }
            return _MWeaponSkillLv.lv;
        }
    }
    public int min_point
    {
        get
        {
            if (this._MWeaponSkillLv == null)
            {
                this._MWeaponSkillLv = DatabaseHelper.GetWeaponSkillLvByPoint(this.point);
            }
            return _MWeaponSkillLv.min_point;
        }
    }

    public int max_point
    {
        get
        {
            if (this._MWeaponSkillLv == null)
            {
                this._MWeaponSkillLv = DatabaseHelper.GetWeaponSkillLvByPoint(this.point);
            }
            return _MWeaponSkillLv.max_point;
        }
    }

    public IDictionary EquipFatigue
    {
        get
        {
            // Raw row of m_equip_fatigue keyed by type, fetched on every access.
            return DatabaseHelper.SelectById("m_equip_fatigue", this.type.ToString());
        }
    }
}
