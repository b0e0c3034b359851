/*
 * Scales a player's attack area ratio by a percentage coefficient from the skill detail data, and
 * divides the scaling back out when the effect is cancelled. Applying to a player already in the
 * tracked list cancels the old scaling first, so repeated applications replace each other instead
 * of stacking.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackAreaRatioSkillDetail : BaseSkillDetail
{
    private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();
    /// <summary>
    /// This multiplier is shared by all tracked players and overwritten on each apply. CancelEffect
    /// divides by whatever value it holds at that moment.
    /// </summary>
    private float _ChangedValue = 1;

    public AttackAreaRatioSkillDetail(BaseSkillFx skillFx) : base(skillFx)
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

        if (_ChangedPlayers.Contains(player))
        {
            this.CancelEffect(player);
        }

        _ChangedPlayers.Add(player);

        // For example, a coefficient of 150 gives 1.5, so a ratio of 2 becomes 3.
        _ChangedValue = this._SkillDetailData.coefficient / 100.0f;

        player._SkillRelatedInfo.attack_area_ratio *= _ChangedValue;
    }

    protected override void ApplyOwn()
    {
        base.ApplyOwn();

        ApplyToPlayer(this._SkillFx._Player._MainBodyGroup);
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        // Iterates backwards because CancelEffect removes each entry from the list.
        for (var i = _ChangedPlayers.Count - 1; i >= 0; i--)
        {
            this.CancelEffect(_ChangedPlayers[i]);
        }
    }

    public override void CancelEffect(BattleCharacter chara)
    {
        base.CancelEffect(chara);

        var player = chara as PlayerCharacter;

        if (!_ChangedPlayers.Contains(player))
        {
            return;
        }

        _ChangedPlayers.Remove(player);

        player._SkillRelatedInfo.attack_area_ratio /= _ChangedValue;

    }
}
