/*
 * Tracks breakable body parts of a battle character and hides a part's body group once its break
 * condition is met. OnEnable shows every part again and clears its counters. OnDamage runs per
 * hit: it first checks HP-threshold parts against the character's current HP, then adds the damage
 * to the hit part if that part breaks by accumulated damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartsBreakManager : MonoBehaviour
{
	/// <summary>
	/// Fetched in Awake from the same object; HpBelowConstant reads its current HP, so it must be
	/// present before any damage arrives.
	/// </summary>
	private BattleCharacter _battleChara = null;
	/// <summary>
	/// Set by init when any part uses hp_below_constant, letting OnDamage skip the HP scan
	/// otherwise.
	/// </summary>
	private bool _haveHpBelowType = false;
	public SlotColorController _alphaCtl = null;

	[System.Serializable]
	public class PartsBreak
	{
		public BodyCollGroup bodyGroup = null;
		public PartsBreakType breakType;
		/// <summary>
		/// Total damage needed for accumulation parts, or the HP threshold for hp_below_constant
		/// parts.
		/// </summary>
		public int breakValue = 0;
		public int brokenDmg = 0;
		public PartsBreakAfterType breakAfterType;
		public string nextActiveBone;
		public bool isBreak = false;
		public int dmgCount = 0;
	}

	public List<PartsBreak> _partsList = new List<PartsBreak>();

	private void Awake()
	{
		_battleChara = GetComponent<BattleCharacter>();

		if (_battleChara != null) {
			_alphaCtl = _battleChara.skeletonAnimation.GetComponent<SlotColorController> ();
		}
	} // Awake()

	private void OnEnable()
	{
		init();
	}

	private void init()
	{
		int max = _partsList.Count;

		// Every entry's bodyGroup is dereferenced here, so each entry needs one assigned.
		for(int i = 0; i < max; ++i){
			// まず全てのBodyを表示する。
			_partsList[i].bodyGroup.gameObject.SetActive(true);

			// データ初期化
			_partsList[i].isBreak = false;
			_partsList[i].dmgCount = 0;

			// HP何％以下で判定する奴が存在するか
			if(_partsList[i].breakType == PartsBreakType.hp_below_constant)
			{
				_haveHpBelowType = true;
			}
		} // for
	} // init()

	/// <summary>
	/// DmgReceiveHandlerからの呼び出し
	/// </summary>
	public void OnDamage(BodyCollGroup body, int dmg)
	{
		// HP
		if(_haveHpBelowType)
		{
			HpBelowConstant();
		}

		int max = _partsList.Count;

		for (int i = 0; i < max ; ++i)
		{
			// Only the first entry whose body group matches is considered; the return ends the
			// scan.
			if(body == _partsList[i].bodyGroup)
			{
				// 蓄積値で判定
				if(_partsList[i].breakType == PartsBreakType.accumulation)
				{
					DmgAccumulation(_partsList[i], dmg);
				}
				return;
			}
		}
	} // OnDamage()

	/// <summary>
	/// パーツ破壊系、ダメージ蓄積値判定タイプ
	/// </summary>
	private void DmgAccumulation(PartsBreakManager.PartsBreak parts, int dmg)
	{
		parts.dmgCount += dmg;

		// Example: breakValue 100 with hits of 40, 40 and 30 gives 40, 80, then 110, so the third
		// hit breaks. Already broken accumulation parts are not skipped, so later hits keep adding
		// and call Break again.
		if(parts.dmgCount >= parts.breakValue)
		{
			Break(parts);
		}
	} // DmgAccumulation()

	/// <summary>
	/// パーツ破壊系、破壊条件「HP量が具体的なXX以下になったら」
	/// </summary>
	private void HpBelowConstant()
	{
		int max = _partsList.Count;

		for (int i = 0; i < max; ++i)
		{
			// 壊したPartsはスルー
			if(_partsList[i].isBreak)
			{
				continue;
			}

			if(_partsList[i].breakType != PartsBreakType.hp_below_constant)
			{
				continue;
			}

			// 壊すべきか
			if(_battleChara._BattleParam.hp < _partsList[i].breakValue)
			{
				Break(_partsList[i]);
			}
		} // for
	} // HpBelowConstant()

	/// <summary>
	/// なんの演出にしろ、Break処理を行う。
	/// </summary>
	private void Break(PartsBreakManager.PartsBreak parts)
	{
		// Marked so HpBelowConstant skips this part on later hits.
		parts.isBreak = true;
		// まず元のオブジェクトを非アクティブに
		parts.bodyGroup.gameObject.SetActive(false);

		// breakAfterType に合わせて演出
		switch(parts.breakAfterType)
		{
		case PartsBreakAfterType.vanish:
			break;

		case PartsBreakAfterType.remain:
			break;

		default:
			break;
		}
	} // Break()

	private void FallParts()
	{

	} // FallParts()

	private void VanishParts()
	{

	} // VanishParts()
} // class
