/*
 * Enemy weapon that registers by HitType in the enemy-side weapon lists and carries the bad status
 * data EnemyAtk rolls on a hit. InitBadStatusType reads that data from the database, keyed by the
 * enemy's abnormal detail ID and this weapon's action number.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyWeaponGroup : WeaponCollGroup
{
	public EnemyCharacter _EnemyCharacter;

	private int _EnemyBadStatusType;

	private BadStatusType _BadStatusType;

	private int _AbnormalRate;

	/// <summary>
	/// 999 marks a weapon with no action number. The 0x3E7 checks below compare against this same
	/// value, so such a weapon applies no bad status.
	/// </summary>
	public int _Action_No = 999;

	public override BattleCharacter _BattleCharacter
	{
		get
		{
			return this._EnemyCharacter;
		}
	}

	protected override List<WeaponCollGroup> managedList
	{
		get
		{
			switch (this.hitType)
			{
			default:
				return BattleCollManager.gEnemyToPlayerList;
			case WeaponCollGroup.HitType.friend:
				return BattleCollManager.gEnemyToEnemyList;
			case WeaponCollGroup.HitType.opponent_friend:
				return BattleCollManager.gEnemyToPlayerAndEnemyList;
			}
		}
	}

	public void Awake()
	{
	}

	public int GetBadStatusAtkType()
	{
		if (this._Action_No == 0x3E7)
		{
			return 0;
		}
		if (this._EnemyBadStatusType == 0)
		{
			Debug.LogError("状態異常が設定されていません");
		}
		return this._EnemyBadStatusType;
	}

	public void InitBadStatusType()
	{
		if (this._Action_No == 0x3E7)
		{
			return;
		}
		// Any early return leaves the three fields as they were, which is 0 unless an earlier call
		// set them. A rate of 0 is logged but still stored.
		if (this._EnemyCharacter._Abnomal_Detail_ID == 0)
		{
			return;
		}
		MAbnomal_detail abnomal_detail = DatabaseHelper.GetAbnomal_detail(this._EnemyCharacter._Abnomal_Detail_ID, this._Action_No);
		if (abnomal_detail == null)
		{
			Debug.LogError("アクションIDに対して状態異常の設定がされていません");
			return;
		}
		if (abnomal_detail.abnomal_id == 0)
		{
			Debug.LogError("状態異常付与設定がされていません");
			return;
		}
		if (abnomal_detail.rate == 0)
		{
			Debug.LogError("状態異常の発動確率が0です");
		}
		this._EnemyBadStatusType = abnomal_detail.abnomal_id;
		this._AbnormalRate = abnomal_detail.rate;
		this._BadStatusType = (BadStatusType)DatabaseHelper.GetAbnomal(this._EnemyBadStatusType).type;
	}

	public int GetAbnomalRate()
	{
		return this._AbnormalRate;
	}

	public BadStatusType GetBadStatusType()
	{
		return this._BadStatusType;
	}
}
