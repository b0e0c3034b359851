using System.Collections.Generic;
using UnityEngine;

public class BadStatusAtkTimeSkillDetail : BaseSkillDetail
{
    private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();
    private List<EnemyCharacter> _ChangedEnemies = new List<EnemyCharacter>();

    public BadStatusAtkTimeSkillDetail(BaseSkillFx skillFx) : base(skillFx)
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

        // Cancelling first frees this instance's dictionary key before the new entry is added
        // below.
        if (_ChangedPlayers.Contains(player))
        {
            this.CancelEffect(player);
        }

        // fixed_rising is used directly as the time value, with no conversion.
        float time = _SkillDetailData.fixed_rising;

        BadStatusSkillType badStatusSkillType = (BadStatusSkillType)_SkillDetailData.float_type;

        _ChangedPlayers.Add(player);

        var paramAdd = BattleParam.zero;
        paramAdd.badstatus_ratio.SetTime(badStatusSkillType, time);

        // Parameters are recomputed right after the entry is added so the bonus applies at once.
        player._BattleParamAddDic.Add(this, paramAdd);
        player.UpdateBattleParam();

        ApplyStatusUpFx(player, BattleParameterType.MagAtk, time);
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

        // Cancelling first frees this instance's dictionary key for the new entry.
        if (_ChangedEnemies.Contains(enemy))
        {
            this.CancelEffect(enemy);
        }
        float time = _SkillDetailData.fixed_rising;

        // The enemy side reads its kind from the attached bad status record, not from float_type.
        BadStatusType badStatusType = (BadStatusType)_SkillDetailData.GetBadStatus().type;

        _ChangedEnemies.Add(enemy);

        var paramAdd = BattleParam.zero;
        paramAdd.badstatus_ratio.SetAtkTimeRate(badStatusType, time);

        enemy._BattleParamAddDic.Add(this, paramAdd);
        enemy.UpdateBattleParam();

        ApplyStatusUpFx(enemy, BattleParameterType.MagAtk, time);
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        // Both loops run backwards because CancelEffect removes each entry from its list.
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

            // Only tracked characters reach this point, and tracking implies an entry was added at
            // apply time.
            player._BattleParamAddDic.Remove(this);

            _ChangedPlayers.Remove(player);

            player.UpdateBattleParam();
        }
        else if (chara is EnemyCharacter)
        {
            var enemy = chara as EnemyCharacter;

            if (!_ChangedEnemies.ContainsTarget(enemy))
            {
                return;
            }

            enemy._BattleParamAddDic.Remove(this);

            _ChangedEnemies.Remove(enemy);

            // Recomputes so the enemy's parameters no longer include this entry.
            enemy.UpdateBattleParam();
        }
    }
}
