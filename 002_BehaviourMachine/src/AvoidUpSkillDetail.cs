using System.Collections.Generic;
using UnityEngine;

public class AvoidUpSkillDetail : BaseSkillDetail
{
    private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();
    private List<EnemyCharacter> _ChangedEnemies = new List<EnemyCharacter>();

    public AvoidUpSkillDetail(BaseSkillFx skillFx) : base(skillFx)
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

        // Cancelling first removes the entries keyed by this instance, so the Add calls below
        // register fresh ones under the same key.
        if (_ChangedPlayers.Contains(player))
        {
            this.CancelEffect(player);
        }

        _ChangedPlayers.Add(player);

        // 固定値
        if (_SkillDetailData.fixed_rising > 0)
        {
            var paramAdd = BattleParam.zero;
            paramAdd.avoid += _SkillDetailData.fixed_rising;
            player._BattleParamAddDic.Add(this, paramAdd);
        }

        // 割合
        if (_SkillDetailData.coefficient > 0)
        {
            var paramMul = BattleParam.zero;
            paramMul.avoid += _SkillDetailData.coefficient / 100.0f;
            player._BattleParamMulDic.Add(this, paramMul);
        }

        // Recomputes the player's parameters so the new entries take effect.
        player.UpdateBattleParam();

        // エフェクト
        ApplyStatusUpFx(player, BattleParameterType.PhyAtk, _SkillDetailData.coefficient);
    }

    protected override void ApplyOwn()
    {
        base.ApplyOwn();

        ApplyToPlayer(this._SkillFx._Player._MainBodyGroup);
    }

    protected override void ApplyToEnemy(EnemyBodyGroup enemyBody)
    {
        base.ApplyToEnemy(enemyBody);

        var enemy = enemyBody._Enemy;

        if (enemy._isDead)
        {
            return;
        }

        // Works the same way as the player path, using the enemy list and the enemy's own
        // dictionaries.
        if (_ChangedEnemies.Contains(enemy))
        {
            this.CancelEffect(enemy);
        }

        _ChangedEnemies.Add(enemy);

        // 固定値
        if (_SkillDetailData.fixed_rising > 0)
        {
            var paramAdd = BattleParam.zero;
            paramAdd.avoid += _SkillDetailData.fixed_rising;
            enemy._BattleParamAddDic.Add(this, paramAdd);
        }

        // 割合
        if (_SkillDetailData.coefficient > 0)
        {
            var paramMul = BattleParam.zero;
            paramMul.avoid += _SkillDetailData.coefficient / 100.0f;
            enemy._BattleParamMulDic.Add(this, paramMul);

        }

        // Recomputes the enemy's parameters so the new entries take effect.
        enemy.UpdateBattleParam();

        ApplyStatusUpFx(enemy, BattleParameterType.PhyAtk, _SkillDetailData.coefficient);
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        // Both loops run backwards because CancelEffect removes the current entry from its list.
        for (var i = _ChangedPlayers.Count - 1; i >= 0; i--)
        {
            this.CancelEffect(_ChangedPlayers[i]);
        }

        for (var i = _ChangedEnemies.Count - 1; i >= 0; i--)
        {
            this.CancelEffect(_ChangedEnemies[i]);
        }
    }

    public override void CancelEffect(BattleCharacter chara)
    {
        base.CancelEffect(chara);

        if (chara is PlayerCharacter)
        {
            var player = chara as PlayerCharacter;

            if (!_ChangedPlayers.Contains(player))
            {
                return;
            }

            _ChangedPlayers.Remove(player);

            // An entry exists only if fixed_rising or coefficient was positive at apply time, so
            // each key is checked before it is removed.
            if (player._BattleParamAddDic.ContainsKey(this))
            {
                player._BattleParamAddDic.Remove(this);
            }

            if (player._BattleParamMulDic.ContainsKey(this))
            {
                player._BattleParamMulDic.Remove(this);
            }
            player.UpdateBattleParam();
        }
        else if (chara is EnemyCharacter)
        {
            var enemy = chara as EnemyCharacter;

            if (!_ChangedEnemies.ContainsTarget(enemy))
            {
                return;
            }

            _ChangedEnemies.Remove(enemy);

            if (enemy._BattleParamAddDic.ContainsKey(this))
            {
                enemy._BattleParamAddDic.Remove(this);
            }

            if (enemy._BattleParamMulDic.ContainsKey(this))
            {
                enemy._BattleParamMulDic.Remove(this);
            }
            // Recomputes after removal so the avoid value drops back without this skill's entries.
            enemy.UpdateBattleParam();
        }
    }
}
