using System.Collections.Generic;
using UnityEngine;

public class AttackDamageSkillDetail : BaseSkillDetail
{
    /// <summary>
    /// Holds the coefficient as a fraction, for example 20 becomes 0.2. One value is shared by
    /// every tracked player.
    /// </summary>
    protected float _ChangedValue;
    protected List<PlayerCharacter> _ChangedPlayer = new List<PlayerCharacter>();

    public AttackDamageSkillDetail(BaseSkillFx skillFx) : base(skillFx)
    {
    }

    public override void Init()
    {
    }

    protected override void ApplyToPlayer(PlayerBodyGroup playerBody)
    {
        base.ApplyToPlayer(playerBody);

        var player = playerBody._Player;

        if (player._isDead)
        {
            return;
        }

        if (_ChangedPlayer.Contains(player))
        {
            this.CancelEffect(player);
        }

        _ChangedPlayer.Add(player);

        _ChangedValue = this._SkillDetailData.coefficient / 100.0f;

        // Removing before adding leaves exactly one subscription of this handler, even if it was
        // already attached.
        player.OnEnemyDamageEvents.ModifyDamageValue -= this.ModifyDamageValue;
        player.OnEnemyDamageEvents.ModifyDamageValue += this.ModifyDamageValue;

        ApplyStatusUpFx(player, BattleParameterType.PhyAtk, _ChangedValue);
    }

    protected virtual void ModifyDamageValue(ref float damage, PlayerCharacter player, EnemyCharacter enemy)
    {
        if (!this.CheckEnemyState(enemy))
        {
            return;
        }

        // With a coefficient of 20, a hit of 100 damage becomes 120.
        damage *= (1 + _ChangedValue);

        // Calls the base version directly, bypassing the empty override below, so the applied
        // actions run on each boosted hit.
        base.RunAppliedActions(player);
    }

    /// <summary>
    /// Left empty so that virtual calls do nothing. The base actions run only from
    /// ModifyDamageValue or BaseRunAppliedActions.
    /// </summary>
    protected override void RunAppliedActions(BattleCharacter chara)
    {
    }

    /// <summary>
    /// Gives subclasses a way to reach the base RunAppliedActions past the empty override.
    /// </summary>
    protected void BaseRunAppliedActions(BattleCharacter chara)
    {
        base.RunAppliedActions(chara);
    }

    protected override void ApplyOwn()
    {
        base.ApplyOwn();

        ApplyToPlayer(this._SkillFx._Player._MainBodyGroup);
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        // Runs backwards because CancelEffect removes the current entry from the list.
        for (var i = _ChangedPlayer.Count - 1; i >= 0; i--)
        {
            this.CancelEffect(_ChangedPlayer[i]);
        }
    }

    public override void CancelEffect(BattleCharacter chara)
    {
        base.CancelEffect(chara);

        var player = chara as PlayerCharacter;

        if (!_ChangedPlayer.Contains(player))
        {
            return;
        }

        _ChangedPlayer.Remove(player);

        if (player != null && player.OnEnemyDamageEvents != null)
        {
            player.OnEnemyDamageEvents.ModifyDamageValue -= this.ModifyDamageValue;
        }
    }
}
