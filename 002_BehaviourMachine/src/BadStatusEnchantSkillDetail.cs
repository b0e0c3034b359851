using System.Collections.Generic;
using UnityEngine;

public class BadStatusEnchantSkillDetail : BaseSkillDetail
{
    private List<PlayerCharacter> _ChangedPlayer = new List<PlayerCharacter>();

    public BadStatusEnchantSkillDetail(BaseSkillFx skillFx) : base(skillFx)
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

        // The run condition is looked up per detail id, so a skill with several details can
        // trigger each one differently.
        SkillRunConditionType skillRunCondition = _SkillData.GetConditionTypeByDetailId(_SkillDetailData.id);

        if (skillRunCondition == SkillRunConditionType.on_hit)
        {
            // Works on a local copy of the last attack's damage; the handler only reads it and
            // never writes it back.
            float damage = player._LastAttacked.damage;

            EnemyCharacter enemy = player._LastAttacked.target as EnemyCharacter;
            this.ModifyDamageValue(ref damage, player, enemy);
        }
        else
        {
            // Removing before adding leaves exactly one subscription, even if this is applied
            // repeatedly.
            player.OnEnemyDamageEvents.ModifyDamageValue -= this.ModifyDamageValue;
            player.OnEnemyDamageEvents.ModifyDamageValue += this.ModifyDamageValue;
        }
    }

    private void ModifyDamageValue(ref float damage, PlayerCharacter player, EnemyCharacter enemy)
    {
        // 条件の状態でない敵であれば処理しない
        if (!this.CheckEnemyState(enemy))
        {
            return;
        }

        // 与えるダメージが 0 以下なら
        if (damage <= 0)
        {
            return;
        }

        // 追撃なら
        if (player._isSkillAttack)
        {
            return;
        }

        // 悪状態付与
        ApplyBadStatus(enemy);

        // 条件コンボでないなら状態を解除する
        SkillCharaStateConditionType[] skillCharaStateConditions = _SkillData.GetCharaStateConditionTypes(_SkillDetailData.id);

        // When none is among the character-state conditions, the effect lasts for one triggering
        // hit: CancelEffect untracks the player and detaches the handler.
        if (skillCharaStateConditions.ContainsTarget(SkillCharaStateConditionType.none))
        {
            this.CancelEffect(player);

        }
        // Calls the base version directly, past the empty override, so the applied actions run
        // only after a bad status was actually applied.
        base.RunAppliedActions(player);
    }

    protected override void ApplyOwn()
    {
        base.ApplyOwn();

        ApplyToPlayer(this._SkillFx._Player._MainBodyGroup);
    }

    /// <summary>
    /// Left empty so virtual calls do nothing; the actions run only from ModifyDamageValue.
    /// </summary>
    protected override void RunAppliedActions(BattleCharacter chara)
    {
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        // Runs backwards because CancelEffect removes each entry from the list.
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
