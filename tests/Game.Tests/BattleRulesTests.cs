using UnityEngine;
using Xunit;

/// <summary>Battle rules reachable without art: damage (BattleParam.GetDamage), the enemy counts and stage moves of StageManager, Easing and Pool.</summary>
public class BattleRulesTests : Host
{
	// The target: physical defence 40, magic defence 10, fire defence 1.5 (a rate against players, a value against enemies).
	static BattleParam Target() => new BattleParam { def = 40, spell_def = 10, element = new Element { fire_def = 1.5f } };

	[Theory]
	// Player hit: (100-40) + (30-10) + fire 20 x 1.5.
	[InlineData(true, false, 100, 30, 20, 1f, 1f, 110f, SkillElementType.Fire)]
	// Enemy hit: fire 20 - 1.5; the result is rounded down.
	[InlineData(false, false, 100, 30, 20, 1f, 1f, 98f, SkillElementType.Fire)]
	// The motion factor scales the whole hit.
	[InlineData(true, false, 100, 30, 20, 0.5f, 1f, 55f, SkillElementType.Fire)]
	// Defence above the attack gives the minimum damage (an enemy wave's min_damage for players).
	[InlineData(true, false, 10, 0, 0, 1f, 5f, 5f, SkillElementType.None)]
	// Player missile, factor 0.25: 60 x 0.75 x 2 + 20 x 0.25 x 2 + fire 20 x 1.5.
	[InlineData(true, true, 100, 30, 20, 1f, 1f, 130f, SkillElementType.Fire)]
	// Enemy missile: 90 + 10 + (20 - 1.5), rounded down.
	[InlineData(false, true, 100, 30, 20, 1f, 1f, 118f, SkillElementType.Fire)]
	public void DamageFollowsTheAttackDefenceAndElementRules(bool player, bool missile, float atk, float spellAtk, float fireAtk,
		float motion, float minDamage, float expected, SkillElementType expectedElement)
	{
		var element = new Element { fire_atk = fireAtk };
		AttackValues attack = missile
			? new AttackValues(atk, spellAtk, SkillElementType.Fire, element, 0f, 0.25f, 1f, player)
			: new AttackValues(atk, spellAtk, motion, 1f, SkillElementType.Fire, element, player);

		SkillElementType hitElement = SkillElementType.Dark;
		Assert.Equal(expected, Target().GetDamage(attack, ref hitElement, minDamage));
		Assert.Equal(expectedElement, hitElement);
	}

	[Fact]
	public void OnlyTheLastKillOfAStageCallsTheNextStageAndOnlyOnce()
	{
		// Two stages: stage 0 has two waves (enemies 1, 2 and then 3), stage 1 has enemy 4. The
		// statuses are what Analysis makes of the battle-start reply (it also needs the master DB).
		var stages = new GameObject("StageManager").AddComponent<StageManager>();
		stages._StartResult = new ApiBattleStartResult
		{
			stage_list = new[]
			{
				new StageList { waves = new[] { new Waves { next_pops = 1 }, new Waves() } },
				new StageList { waves = new[] { new Waves() } },
			},
		};
		int[,] enemies = { { 1, 0, 0 }, { 2, 0, 0 }, { 3, 0, 1 }, { 4, 1, 0 } };
		for (int i = 0; i < enemies.GetLength(0); i++)
			stages.EnemyStatuses[enemies[i, 0]] = new EnemyStatus { enemyNo = enemies[i, 0], stage = enemies[i, 1], wave = enemies[i, 2] };

		int nextStageCalls = 0;
		stages.OnCallNextStage = () => nextStageCalls++;
		stages.EnemyStatuses[1].isDead = true;
		stages.EnemyStatuses[2].isDead = true;
		stages.CheckStageWaveEvents();
		Assert.Equal(0, nextStageCalls);
		Assert.Equal(2, stages._CurrentStageKillCount);

		stages.EnemyStatuses[3].isDead = true;
		stages.CheckStageWaveEvents();
		stages.CheckStageWaveEvents();
		Assert.Equal(1, nextStageCalls);
		Assert.Equal(3, stages._CurrentStageMaxEnemyCount);
		Assert.Equal(3, stages._CurrentStageKillCount);
		Assert.Equal(4, stages._TotalEnemyCount);

		// Clearing the last stage ends the battle; no next stage is called.
		stages._CurrentStageCount = 1;
		stages._IsBattleLast = true;
		stages.OnCallNextStage = () => nextStageCalls++;
		stages.EnemyStatuses[4].isDead = true;
		stages.CheckStageWaveEvents();
		Assert.Equal(1, nextStageCalls);
		Assert.Equal(4, stages._TotalKillCount);
	}

	[Fact]
	public void AnEasingReachesItsTotalAfterItsTimeAndThenStops()
	{
		Easing easing = Easing.create(Easing.EasingType.easeInSine, 0.5f, 10f);
		float sum = 0, first = -1;
		int frames = 0;
		while (easing.IsRunning() && frames < 100)
		{
			PlayerLoop.Frame();
			float step = easing.Update();
			if (first < 0) first = step;
			sum += step;
			frames++;
		}
		Assert.InRange(frames, 30, 31);
		Assert.Equal(10f, sum, 3);
		Assert.True(first < 10f / 30, "ease-in starts slower than linear");
		PlayerLoop.Frame();
		Assert.Equal(0f, easing.Update());
	}

	[Fact]
	public void WhileTheGameIsPausedOnlyAnUnscaledEasingRuns()
	{
		Easing scaled = Easing.create(Easing.EasingType.linear, 0.1f, 1f);
		Easing unscaled = Easing.create(Easing.EasingType.linear, 0.1f, 1f, false);
		Time.timeScale = 0f;
		float moved = 0;
		for (int i = 0; i < 10; i++)
		{
			PlayerLoop.Frame();
			moved += scaled.Update();
			unscaled.Update();
		}
		Assert.Equal(0f, moved);
		Assert.True(scaled.IsRunning());
		Assert.False(unscaled.IsRunning());
	}

	[Fact]
	public void APoolReusesPutAwayCopiesAndAtItsLimitTakesBackTheOldest()
	{
		var prefab = new GameObject("coin");
		Pool pool = Pool.GetObjectPool(prefab);
		Assert.Same(pool, Pool.GetObjectPool(prefab));
		pool.maxCount = 2;

		GameObject a = pool.GetInstance();
		GameObject b = pool.GetInstance();
		Assert.NotSame(a, b);
		Assert.NotSame(prefab, a);

		a.SetActive(false);
		Assert.Same(a, pool.GetInstance());

		// Both are out and the pool is full: the one handed out longest ago (b) comes back.
		Assert.Same(b, pool.GetInstance());
		Assert.True(b.activeSelf);
	}
}
