/*
 * Gives a gacha record lazy access to its master gacha, term and level rows, and reports progress
 * within the current level.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserGacha : BaseTUserGacha
{
	private MGacha _gacha = null;
	public MGacha Gacha {
		get {
			if (_gacha == null) {
				_gacha = DatabaseHelper.GetGachaById (gacha_id.ToString ());
			}
			return _gacha;
		}
	}

	private MGachaTerm _gacha_term = null;
	public MGachaTerm GachaTerm {
		get {
			if (_gacha_term == null) {
				_gacha_term = DatabaseHelper.GetGachaTerm (gacha_id);
			}
			return _gacha_term;
		}
	}

	private MGachaLv _gacha_lv = null;
	public MGachaLv GachaLv {
		get {
			if (_gacha_lv == null) {
				_gacha_lv = DatabaseHelper.GetGachaLvByTimes (gacha_id, times);
			}
			return _gacha_lv;
		}
	}

	public float GetLvRatioOfUptoNext ()
	{
		// Share of the level's times range already reached, e.g. min_times 10, max_times 20 and
		// times 15 give 0.5. GachaLv is fixed at first access, so later changes to times move only
		// the numerator.
		MGachaLv lv = this.GachaLv;
		int diffDenominator = lv.max_times - lv.min_times;
		int diffNumerator = times - lv.min_times;
		return ((float)diffNumerator / diffDenominator);
	}
}
