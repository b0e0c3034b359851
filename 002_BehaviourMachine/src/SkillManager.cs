/*
 * Keeps a registry of skill effects per player character and turns game events into condition
 * checks on them. Each event method looks up the player's list and calls Check with the matching
 * SkillRunConditionType, sometimes with two types and a target body group. StartBattle and
 * OnPlayerJoin wait until the local player's skills and the SkillMeter and SkillManager singletons
 * are ready. Effects are added one at a time with RegisterSkillFx and removed per player. The
 * cancel methods walk every registered effect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキル演出の管理クラス
/// </summary>
public class SkillManager : SingletonMonoBehaviour<SkillManager>
{
	/// <summary>キャラ毎のスキル演出リスト</summary>
	public Dictionary<PlayerCharacter, List<BaseSkillFx>> _skillFxList = new Dictionary<PlayerCharacter, List<BaseSkillFx>>();

	/// <summary>戦闘開始</summary>
	public void StartBattle()
	{
		// Waits until the local player exists, its active skills are loaded and both singletons
		// exist. Only the local player's effects receive battle_start.
		this.WaitThenCallbackRoutine(
			() => PlayerCharacter.LocalPlayer != null
			&& PlayerCharacter.LocalPlayer.ActiveSkillLoaded
			&& SingletonMonoBehaviour<SkillMeter>.hasInstance
			&& SingletonMonoBehaviour<SkillManager>.hasInstance
			, () =>
			{
				// The local player must have at least one registered effect by then, or this
				// indexer throws KeyNotFoundException.
				foreach (var skillFx in _skillFxList[PlayerCharacter.LocalPlayer])
				{
					skillFx.Check(SkillRunConditionType.battle_start);
				}
			}
		);
	}

	/// <summary>プレイヤー参加時</summary>
	/// <param name="targetPlayer">演出するキャラクター</param>
	public void OnPlayerJoin(PlayerCharacter targetPlayer)
	{
	    // The joining player must also be marked as intruded. The local player's effects are then
	    // checked for on_player_join and hp_range, with the joining player's main body group as
	    // the target.
	    this.WaitThenCallbackRoutine(
		    () => PlayerCharacter.LocalPlayer != null
			&& PlayerCharacter.LocalPlayer.ActiveSkillLoaded
	        && targetPlayer._Intruded
	        && SingletonMonoBehaviour<SkillMeter>.hasInstance
	        && SingletonMonoBehaviour<SkillManager>.hasInstance
	        , () =>
		    {
	        	foreach (var skillFx in _skillFxList[PlayerCharacter.LocalPlayer])
		        {
		            skillFx.Check(SkillRunConditionType.on_player_join, targetPlayer._MainBodyGroup);
		            skillFx.Check(SkillRunConditionType.hp_range, targetPlayer._MainBodyGroup);
		        }
	        }
	    );
	}

	/// <summary>ボタンを押した時</summary>
	/// <param name="player">演出するキャラクター</param>
	public void OnButton(PlayerCharacter player)
	{
		// An unregistered player is logged as an error and the event is dropped. No effects are
		// checked and no charge is used.
		if (!_skillFxList.ContainsKey(player))
		{
			Debug.LogError("skill does not contain in _skillFxList");
			return;
		}
		foreach (var skillFx in _skillFxList[player])
		{
			skillFx.Check(SkillRunConditionType.on_button);
		}
		// Charge is used once per button press, after every effect has seen on_button.
		SingletonMonoBehaviour<SkillMeter>.instance.UseCharge();
	}

	/// <summary>攻撃ヒットした時</summary>
	/// <param name="player">演出するキャラクター</param>
	public void OnHit(PlayerCharacter player)
	{
		if (!_skillFxList.ContainsKey(player))
		{
			Debug.LogError("skill does not contain in _skillFxList");
			return;
		}
		if (_skillFxList.ContainsKey(player))
		{
			foreach (var skillFx in _skillFxList[player])
			{
				// For each effect, on_hit is checked first and then combo_range.
				skillFx.Check(SkillRunConditionType.on_hit);
				skillFx.Check(SkillRunConditionType.combo_range);
			}
		}
	}

	/// <summary>ダメージを受けた時</summary>
	/// <param name="player">演出するキャラクター</param>
	/// <param name="enemy">相手</param>
	public void OnDamage(PlayerCharacter player, EnemyCharacter enemy)
	{
		if (!_skillFxList.ContainsKey(player))
		{
			Debug.LogError("skill does not contain in _skillFxList");
			return;
		}
		foreach (var skillFx in _skillFxList[player])
		{
			// on_damage is given the enemy's main body group as its target. hp_range is checked
			// without a target here, unlike in OnRecover and OnPlayerJoin.
			skillFx.Check(SkillRunConditionType.on_damage, enemy._MainBodyGroup);
			skillFx.Check(SkillRunConditionType.hp_range);
		}
	}

	/// <summary>回復を受けた時</summary>
	/// <param name="player">演出するキャラクター</param>
	public void OnRecover(PlayerCharacter player)
	{
		if (!_skillFxList.ContainsKey(player))
		{
			Debug.LogError("skill does not contain in _skillFxList");
			return;
		}
		foreach (var skillFx in _skillFxList[player])
		{
			skillFx.Check(SkillRunConditionType.hp_range, player._MainBodyGroup);
		}
	}

	/// <summary>範囲に入った経過時間が一定の場合</summary>
	/// <param name="player">演出するキャラクター</param>
	public void RangeTime(PlayerCharacter player)
	{
		// The player must be registered, because the indexer throws KeyNotFoundException
		// otherwise.
		foreach (var skillFx in _skillFxList[player])
		{
			skillFx.Check(SkillRunConditionType.time_range);
		}
	}

	/// <summary>敵のKill数の範囲内の場合</summary>
	/// <param name="player">演出するキャラクター</param>
	public void RangeKill(PlayerCharacter player)
	{
		// The player must be registered, because the indexer throws KeyNotFoundException
		// otherwise.
		foreach (var skillFx in _skillFxList[player])
		{
			skillFx.Check(SkillRunConditionType.kill_cnt_range);
		}
	}

	/// <summary>死んだ時</summary>
	/// <param name="player">演出するキャラクター</param>
	public void OnDead(PlayerCharacter player)
	{
		if (!_skillFxList.ContainsKey(player))
		{
			Debug.LogError("skill does not contain in _skillFxList");
			return;
		}
		foreach (var skillFx in _skillFxList[player])
		{
			skillFx.Check(SkillRunConditionType.on_dead);
		}
	}

	/// <summary>ダウンした時</summary>
	/// <param name="player">演出するキャラクター</param>
	public void OnDown(PlayerCharacter player)
	{
		if (!_skillFxList.ContainsKey(player))
		{
			Debug.LogError("skill does not contain in _skillFxList");
			return;
		}
		foreach (var skillFx in _skillFxList[player])
		{
			// A single down event produces both an on_down check and a while_down check on each
			// effect.
			skillFx.Check(SkillRunConditionType.on_down);
			skillFx.Check(SkillRunConditionType.while_down);
		}
	}

	/// <summary>
	/// Checks on_finish_attack for each of the player's effects.
	/// </summary>
	public void OnFinishAttack(PlayerCharacter player)
	{
		if (!_skillFxList.ContainsKey(player))
		{
			Debug.LogError("skill does not contain in _skillFxList");
			return;
		}
		foreach (var skillFx in _skillFxList[player])
		{
			skillFx.Check(SkillRunConditionType.on_finish_attack);
		}
	}

    /// <summary>
    /// Checks while_finish_attack, as opposed to the on_finish_attack check in OnFinishAttack.
    /// </summary>
    public void FinishAttackStart(PlayerCharacter player)
	{
		if (!_skillFxList.ContainsKey(player))
		{
			Debug.LogError("skill does not contain in _skillFxList");
			return;
		}
		foreach (var skillFx in _skillFxList[player])
		{
			skillFx.Check(SkillRunConditionType.while_finish_attack);
		}
	}

	/// <summary>打撃の時</summary>
	/// <param name="player">演出するキャラクター</param>
	public void OnCharge(PlayerCharacter player)
	{
		if (!_skillFxList.ContainsKey(player))
		{
			Debug.LogError("skill does not contain in _skillFxList");
			return;
		}
		if (_skillFxList.ContainsKey(player))
		{
			foreach (var skillFx in _skillFxList[player])
			{
				skillFx.Check(SkillRunConditionType.on_charge);
			}
		}
	}

	
	//スキル演出の登録
	public void RegisterSkillFx(PlayerCharacter player, BaseSkillFx skillFx)
	{
		// Creates the player's list on first registration. Registering the same effect twice adds
		// it twice, so it gets every Check twice.
		if (!_skillFxList.ContainsKey(player))
		{
			_skillFxList.Add(player, new List<BaseSkillFx>());
		}
		_skillFxList[player].Add(skillFx);
	}

	//スキル演出の登録解除
	public void UnregisterSkillFx(PlayerCharacter player)
	{
		if (_skillFxList.ContainsKey(player))
		{
			// Removes the player's whole list. The effects are not cancelled here.
			_skillFxList.Remove(player);
		}
	}

	/// <summary>スキルエフェクトを停止する</summary>
	/// <param name="player">演出を停止するキャラクター</param>
	public void CancelEffectWithPlayer(PlayerCharacter player)
	{
		//スキルエフェクトを非表示
		foreach (var skillFx in _skillFxList[player])
		{
			// The player must be registered, because the indexer throws KeyNotFoundException
			// otherwise.
			skillFx.CancelEffectAll();
		}
	}

	/// <summary>スキルエフェクトを停止する</summary>
	public void CancelEffectAllPlayer()
	{
		//スキルエフェクトを非表示
		foreach (var player in _skillFxList)// キャラの全スキルエフェクト
		{
			foreach (var skillFx in player.Value)//全スキルエフェクト
			{
				skillFx.CancelEffectAll();
			}
		}
		// Clears the duration effects kept by BaseSkillDetail once every player's effects are
		// cancelled.
		BaseSkillDetail.RemoveAllDurationFx();
	}

	/// <summary>攻撃スキル演出のみ非表示にする</summary>
	public void CancelAttackSkillFxForAllPlayer()
	{
        foreach (var player in _skillFxList)
        {
            foreach (var skillFx in player.Value)
            {
	            // Only effects that report themselves as attack active skills are cancelled.
	            // Others keep running.
	            if (skillFx.IsAttackActiveSkill())
	            {
		            skillFx.CancelEffectAll();
	            }				
            }
        }
	}

	/// <summary>受けた側が演出中のエフェクトを止める処理</summary>
	/// <param name="target">演出の受け側</param>
	public void CancelReceivedEffect(BattleCharacter target)
	{
		foreach (var player in _skillFxList)// キャラの全スキルエフェクト
		{
			foreach (var skillFx in player.Value)//全スキルエフェクト
			{
				// Asks every effect of every player to stop whatever it is showing on this target.
				skillFx.CancelEffect(target);
			}
		}
	}
}
