/*
 * Gives a gacha logic record its master gacha, term and level rows; each is looked up on first
 * access and then kept.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserGachaLogic : BaseTUserGachaLogic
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
			// The level row depends on times but is not refreshed if times changes after the first
			// access.
			if (_gacha_lv == null) {
				_gacha_lv = DatabaseHelper.GetGachaLvByTimes (gacha_id, times);
			}
			return _gacha_lv;
		}
	}
}
