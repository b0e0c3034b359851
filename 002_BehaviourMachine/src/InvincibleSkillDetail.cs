/*
 * Sets the received_damage_0 flag in a player's _SkillRelatedInfo while the skill is applied and
 * clears it on cancel. Each flagged player is recorded in _ChangedPlayers so CancelEffectAll can
 * clear every one.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvincibleSkillDetail : BaseSkillDetail
{
    private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();

    public InvincibleSkillDetail(BaseSkillFx skillFx) : base(skillFx) { }

    public override void Init()
    {
    }

    protected override void ApplyToPlayer(PlayerBodyGroup playerBody)
    {
        base.ApplyToPlayer(playerBody);
        var player = playerBody._Player;
        if (player._isDead) return;
        
        // A repeat apply cancels first, which clears the flag and removes the player, before the
        // player is added and flagged again.
        if (_ChangedPlayers.Contains(player))
        {
            this.CancelEffect(player);
        }
        _ChangedPlayers.Add(player);

        player._SkillRelatedInfo.received_damage_0 = true;
    }

    protected override void ApplyOwn()
    {
        base.ApplyOwn();
        ApplyToPlayer(_SkillFx._Player._MainBodyGroup);
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        // Iterates from the end because each CancelEffect call removes an element.
        for (var i = _ChangedPlayers.Count - 1; i >= 0; i--)
        {
            CancelEffect(_ChangedPlayers[i]);
        }
    }

    public override void CancelEffect(BattleCharacter chara)
    {
        base.CancelEffect(chara);

        var player = chara as PlayerCharacter;
        // Characters not in the list are ignored, so the flag is cleared only for players this
        // detail set.
        if (!_ChangedPlayers.Contains(player))
        {
            return;
        }

        player._SkillRelatedInfo.received_damage_0 = false;
        _ChangedPlayers.Remove(player);
    }
}
