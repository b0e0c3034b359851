/*
 * Adds a percentage bonus to down_atk in a BattleParam multiplier entry keyed by this skill detail
 * on each affected player, and keeps a list of those players so the bonus can be removed from one
 * of them or from all of them.
 */
using System;
using System.Collections.Generic;

public class DownValueSkillDetail : BaseSkillDetail
{
	public DownValueSkillDetail(BaseSkillFx skillFx) : base(skillFx)
	{
	}

	public override void Init()
	{
		// Adds the condition that the skill owner's player has finished attacking.
		this.extraStateConditions += new Func<bool>(() => this._Player._isFinishAttack);
	}

	protected override void ApplyToPlayer(PlayerBodyGroup playerBody)
	{
		base.ApplyToPlayer(playerBody);
		PlayerCharacter player = playerBody._Player;
		if (player._isDead)
		{
			return;
		}
		// When this detail is applied again to the same player, the earlier entry is removed
		// first, so the player holds at most one entry from this detail.
		if (this._ChangedPlayers.Contains(player))
		{
			this.CancelEffect(player);
		}
		this._ChangedPlayers.Add(player);
		// coefficient is read as a percentage: a coefficient of 30 adds 0.3 to down_atk.
		this._ChangedValue = this._SkillDetailData.coefficient / 100f;
		BattleParam zero = BattleParam.zero;
		zero.down_atk += this._ChangedValue;
		player._BattleParamMulDic.Add(this, zero);
		player.UpdateBattleParam();
		base.ApplyStatusUpFx(player, BattleParameterType.PhyAtk, this._ChangedValue);
	}

	protected override void ApplyOwn()
	{
		base.ApplyOwn();
		this.ApplyToPlayer(this._SkillFx._Player._MainBodyGroup);
	}

	public override void CancelEffectAll()
	{
		base.CancelEffectAll();
		// CancelEffect removes from _ChangedPlayers, so this loop walks backwards to visit every
		// entry.
		for (int i = this._ChangedPlayers.Count - 1; i >= 0; i--)
		{
			this.CancelEffect(this._ChangedPlayers[i]);
		}
	}

	public override void CancelEffect(BattleCharacter chara)
	{
		base.CancelEffect(chara);
		PlayerCharacter item = chara as PlayerCharacter;
		if (!this._ChangedPlayers.Contains(item))
		{
			return;
		}
		item._BattleParamMulDic.Remove(this);
		this._ChangedPlayers.Remove(item);
		item.UpdateBattleParam();
	}

	private float _ChangedValue;

	private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();
}
