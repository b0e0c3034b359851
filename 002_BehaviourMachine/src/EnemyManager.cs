/*
 * Limits how many enemies attack at once by promoting active enemies into _attackers and demoting
 * extras so the count stays near _maxAttacker. Update rebalances every frame through
 * AttackerCheck. Counter attackers use their own list and a larger limit. The enemy lists are the
 * static BattleCharacterList lists, shared with other code. Death handling shows a pooled vanish
 * effect that is released 2.5 seconds later, rebalances attackers, notifies the stage and returns
 * the enemy to its pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : SingletonMonoBehaviour<EnemyManager>
{
	/// <summary>
	/// Returns the shared static list itself, so changes made through it affect every other user of
	/// BattleCharacterList.
	/// </summary>
	public List<BossCharacter> _bossenemies
	{
		get
		{
			return BattleCharacterList.bossenemies;
		}
	}

	public List<EnemyCharacter> _activeEnemies
	{
		get
		{
			return BattleCharacterList.activeEnemies;
		}
	}

	public List<EnemyCharacter> _enemies
	{
		get
		{
			return BattleCharacterList.enemies;
		}
	}

	private void Update()
	{
		this.AttackerCheck();
		this._attackerCount = this._attackers.Count + this._counterAttackers.Count;
	}

	/// <summary>
	/// Each player beyond the first raises the cap by one. For example, a default of 2 with 3
	/// players gives 2 + 3 - 1 = 4. Tutorial stages, or a missing player list, use the default cap.
	/// </summary>
	public void ChangeMaxAttacker()
	{
		if (TutorialBattleStage.instance != null || BattleCharacterList.players == null)
		{
			this._maxAttacker = this._maxAttackerDef;
		}
		else
		{
			this._maxAttacker = this._maxAttackerDef + BattleCharacterList.players.Count - 1;
		}
		this.AttackerCheck();
	}

	/// <summary>
	/// Each call moves in only one direction, either trimming or filling, and Update calls it again
	/// every frame.
	/// </summary>
	public void AttackerCheck()
	{
		if (this._attackers.Count > this._maxAttacker)
		{
			this.MinusAttacker();
		}
		else
		{
			this.AddAttacker();
		}
	}

	/// <summary>
	/// Promotes non-attacking active enemies in list order until the cap is reached.
	/// </summary>
	private void AddAttacker()
	{
		for (int i = 0; i < this._activeEnemies.Count; i++)
		{
			if (this._attackers.Count >= this._maxAttacker)
			{
				return;
			}
			if (!this._activeEnemies[i].isAttacker)
			{
				this.ActiveAttacker(this._activeEnemies[i]);
			}
		}
	}

	/// <summary>
	/// InActiveAttacker removes entries during this index loop, so the entry that slides into slot
	/// i is not checked in this pass. Any excess left over is handled by a later AttackerCheck.
	/// </summary>
	private void MinusAttacker()
	{
		for (int i = 0; i < this._attackers.Count; i++)
		{
			if (this._attackers.Count <= this._maxAttacker)
			{
				return;
			}
			if (this._attackers[i].isAttacker)
			{
				this.InActiveAttacker(this._attackers[i]);
			}
		}
	}

	public void ActiveAttacker(EnemyCharacter enemy)
	{
		// With a cap of zero or less no enemy is promoted, and an enemy that is already attacking
		// is not added twice.
		if (this._maxAttacker <= 0 || enemy.isAttacker)
		{
			return;
		}
		enemy.isAttacker = true;
		base.StartCoroutine(enemy.AttackerTime());
		this._attackers.Add(enemy);
		this.RemoveStayedGrid(enemy);
		// Trimming only runs when there are more active enemies than the cap.
		if (this._activeEnemies.Count <= this._maxAttacker)
		{
			return;
		}
		while (this._attackers.Count > this._maxAttacker)
		{
			if (this._attackers.Count <= this._maxAttacker || this._enemies.Count < this._maxAttacker)
			{
				return;
			}
			if (this._attackers.Count == 1)
			{
				this.InActiveAttacker(this._attackers[0]);
			}
			else
			{
				// Random.Range with ints excludes its upper bound, so the last entry, which is the
				// enemy just added, is never picked. For example, with 3 attackers only index 0 or
				// 1 can be chosen.
				int index = UnityEngine.Random.Range(0, this._attackers.Count - 1);
				if (this._attackers[index] != enemy)
				{
					this.InActiveAttacker(this._attackers[index]);
				}
			}
		}
	}

	/// <summary>
	/// The non-attacking active enemies collected below are the candidates for refilling the freed
	/// slot.
	/// </summary>
	public void InActiveAttacker(EnemyCharacter enemy)
	{
		enemy.isAttacker = false;
		this._attackers.Remove(enemy);
		List<EnemyCharacter> list = new List<EnemyCharacter>();
		for (int i = 0; i < this._activeEnemies.Count; i++)
		{
			if (!this._activeEnemies[i].isAttacker)
			{
				list.Add(this._activeEnemies[i]);
			}
		}
		if (this._maxAttacker <= 0 || this._activeEnemies.Count <= this._maxAttacker)
		{
			return;
		}
		while (this._attackers.Count < this._maxAttacker)
		{
			if (this._attackers.Count < this._maxAttacker || this._enemies.Count < this._maxAttacker)
			{
				return;
			}
			if (list.Count == 1)
			{
				this.ActiveAttacker(list[0]);
			}
			else
			{
				int index = UnityEngine.Random.Range(0, list.Count);
				if (list[index] != enemy)
				{
					this.ActiveAttacker(list[index]);
				}
			}
		}
	}

	/// <summary>
	/// Every player's grid system forgets the enemy, and this happens whenever the enemy takes an
	/// attacker or counter-attacker role.
	/// </summary>
	private void RemoveStayedGrid(EnemyCharacter enemy)
	{
		for (int i = 0; i < BattleCharacterList.players.Count; i++)
		{
			BattleCharacterList.players[i]._GridSystem.RemoveStayedGrid(enemy);
		}
	}

	public void ActiveCounterAttacker(EnemyCharacter enemy)
	{
		if (enemy.isAttacker)
		{
			return;
		}
		int attackerCount = this._attackers.Count + this._counterAttackers.Count;
		// For example, a default of 2 with 2 players gives a limit of 2 * 2 + 2 - 1 = 5. At that
		// limit one random counter attacker is released first, and the new enemy is then added
		// either way.
		int attackerLimit = this._maxAttackerDef * 2 + BattleCharacterList.players.Count - 1;
		if (attackerCount >= attackerLimit && this._counterAttackers.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, this._counterAttackers.Count);
			if (this._counterAttackers[index] != enemy)
			{
				this.InActiveCounterAttacker(this._counterAttackers[index]);
			}
		}
		enemy.isAttacker = true;
		base.StartCoroutine(enemy.CounterAttackerTime());
		this._counterAttackers.Add(enemy);
		enemy.isCounterAttacker = true;
		this.RemoveStayedGrid(enemy);
	}

	public void InActiveCounterAttacker(EnemyCharacter enemy)
	{
		// An enemy that also holds a regular attacker slot keeps isAttacker true.
		if (!this._attackers.Contains(enemy))
		{
			enemy.isAttacker = false;
		}
		this._counterAttackers.Remove(enemy);
		enemy.isCounterAttacker = false;
	}

	/// <summary>
	/// With a null list nothing happens, and the player's targeter list is also left unchanged.
	/// </summary>
	public void ClearTarget(PlayerCharacter player, List<EnemyCharacter> enemies)
	{
		if (enemies == null)
		{
			return;
		}
		for (int i = 0; i < enemies.Count; i++)
		{
			enemies[i]._target = null;
			enemies[i]._targetPlayerChara = null;
			enemies[i].SelectTarget();
		}
		player._TargeterEnemies.Clear();
	}

	public void Death(EnemyCharacter enemy)
	{
		MonsterEvents monsterEvents = enemy._MonsterEvents;
		// The vanish effect appears only when smoke effects are enabled and the enemy's
		// InOutEffect asks for it. It is placed at the enemy's local position plus the configured
		// offset.
		if (BattleStage._smokeFxActive && monsterEvents._InOutEffect.useVanishEffect)
		{
			GameObject instance = GameObjectPool.GetPool(monsterEvents._InOutEffect.vanishName).GetInstance(default(Vector3));
			if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
			{
				instance.transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;
			}
			else
			{
				instance.transform.parent = TutorialBattleStage.instance.transform;
			}
			instance.transform.localPosition = monsterEvents._InOutEffect.vanishPos + enemy.transform.localPosition;
			instance.transform.localScale = monsterEvents._InOutEffect.vanishScale;
			monsterEvents._InOutEffect.vanishObj = instance;
			if (monsterEvents._InOutEffect.vanishObj != null)
			{
				base.StartCoroutine(this.StartVanish(monsterEvents._InOutEffect, monsterEvents._InOutEffect.vanishObj));
			}
		}
		// Only the master client rebalances attackers at this point.
		if (PhotonNetwork.isMasterClient)
		{
			SingletonMonoBehaviour<EnemyManager>.instance.AttackerCheck();
		}
		if (!SceneManager._isTutorialScene)
		{
			SingletonPhotonMonoBehaviour<BattleStage>.instance.OnChestCheck(enemy);
		}
		// Setting isDeadEnd marks the death as handled, which takes the enemy out of
		// GetWillDeadCount.
		enemy.isDeadEnd = true;
		// Without a BattleStage this is the tutorial path, so the attackers are rebalanced and the
		// tutorial stage is told about the death.
		if (!SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
		{
			this.AttackerCheck();
			TutorialBattleStage.instance.OnDeathEnemy(enemy);
		}
		else
		{
			SingletonPhotonMonoBehaviour<BattleStage>.instance.OnChangeStageState();
		}
		// The enemy is returned to its pool using its enemy number and Photon view ID.
		PoolManager.DisablePool(enemy.enemy_no, enemy.photonView.viewID, false);
	}

	/// <summary>
	/// Like Death, but it always shows the vanish effect when configured and skips the
	/// master-client and chest checks. It always rebalances attackers and uses the tutorial pool
	/// release.
	/// </summary>
	public void TutorialDeath(EnemyCharacter enemy)
	{
		MonsterEvents monsterEvents = enemy._MonsterEvents;
		if (monsterEvents._InOutEffect.useVanishEffect)
		{
			GameObject instance = GameObjectPool.GetPool(monsterEvents._InOutEffect.vanishName).GetInstance(default(Vector3));
			if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
			{
				instance.transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;
			}
			else
			{
				instance.transform.parent = TutorialBattleStage.instance.transform;
			}
			instance.transform.localPosition = monsterEvents._InOutEffect.vanishPos + enemy.transform.localPosition;
			instance.transform.localScale = monsterEvents._InOutEffect.vanishScale;
			monsterEvents._InOutEffect.vanishObj = instance;
			if (monsterEvents._InOutEffect.vanishObj != null)
			{
				base.StartCoroutine(this.StartVanish(monsterEvents._InOutEffect, monsterEvents._InOutEffect.vanishObj));
			}
		}
		SingletonMonoBehaviour<EnemyManager>.instance.AttackerCheck();
		enemy.isDeadEnd = true;
		this.AttackerCheck();
		PoolManager.TutorialDisablePool(enemy.enemy_no, enemy.photonView.viewID, false);
		TutorialBattleStage.instance.OnDeathEnemy(enemy);
	}

	/// <summary>
	/// Waits 2.5 seconds, then returns the effect object to its pool and clears the effect's
	/// reference to it.
	/// </summary>
	private IEnumerator StartVanish(InOutEffect effect, GameObject vanishObj)
	{
		yield return new WaitForSeconds(2.5f);
		GameObjectPool.GetPool(effect.vanishName).ReleaseInstance(vanishObj, true, false);
		effect.vanishObj = null;
		yield break;
	}

	/// <summary>
	/// Needs a BattleStage instance. Enemies without a target pick one, and their current FSM state
	/// is re-enabled, including the child state for bosses.
	/// </summary>
	public void ReloadEnemy()
	{
		SingletonPhotonMonoBehaviour<BattleStage>.instance.isBattleStart = true;
		int i = 0;
		int count = this._activeEnemies.Count;
		while (i < count)
		{
			EnemyCharacter enemyCharacter = this._activeEnemies[i];
			if (enemyCharacter._target == null)
			{
				enemyCharacter.SelectTarget();
			}
			enemyCharacter._fsm.enabledState.enabled = true;
			if (enemyCharacter as BossCharacter != null)
			{
				(enemyCharacter as BossCharacter).currentChildEnabledState.enabled = true;
			}
			i++;
		}
	}

	/// <summary>
	/// Counts enemies already flagged _isDead whose Death handling has not yet set isDeadEnd.
	/// </summary>
	public int GetWillDeadCount()
	{
		int willDeadCount = 0;
		int i = 0;
		int count = this._activeEnemies.Count;
		while (i < count)
		{
			EnemyCharacter enemyCharacter = this._activeEnemies[i];
			if (enemyCharacter._isDead && !enemyCharacter.isDeadEnd)
			{
				willDeadCount++;
			}
			i++;
		}
		return willDeadCount;
	}

	/// <summary>
	/// Each promotion still trims back to the cap, so with more active enemies than _maxAttacker
	/// not all of them end up attacking.
	/// </summary>
	public void ToAttackerAllEnemy()
	{
		for (int i = 0; i < this._activeEnemies.Count; i++)
		{
			if (!this._activeEnemies[i].isAttacker)
			{
				this.ActiveAttacker(this._activeEnemies[i]);
			}
		}
	}

	public void ToIdleAllEnemy()
	{
		for (int i = 0; i < this._activeEnemies.Count; i++)
		{
			// Only enemies whose GameObject is active receive the FSM event.
			if (this._activeEnemies[i].gameObject.activeSelf)
			{
				this._activeEnemies[i]._fsm.SendEvent(-3704526);
			}
		}
	}

	public void SetInvincibleAllEnemy(float time)
	{
		for (int i = 0; i < this._activeEnemies.Count; i++)
		{
			if (this._activeEnemies[i].gameObject.activeSelf)
			{
				this._activeEnemies[i].invincibleTime = time;
			}
		}
	}

	public void SetStopEnemy(bool isStop)
	{
		this.isForceStop = isStop;
	}

	/// <summary>
	/// This is the current cap set by ChangeMaxAttacker, while _maxAttackerDef is its base value
	/// for one player.
	/// </summary>
	public int _maxAttacker;

	public int _maxAttackerDef;

	/// <summary>
	/// Recomputed every frame as regular plus counter attackers.
	/// </summary>
	public int _attackerCount;

	public List<EnemyCharacter> _attackers = new List<EnemyCharacter>();

	public List<EnemyCharacter> _counterAttackers = new List<EnemyCharacter>();

	public bool isForceStop;
}
