/*
 * Destroys the GameObject of every boss, active enemy and listed enemy held in the shared
 * BattleCharacterList lists when clicked.
 */
using System;
using UnityEngine;

public class ClearEnemy : MonoBehaviour
{
	public void OnClick()
	{
		int i = 0;
		// Each count is read once before its loop, and Unity's Object.Destroy only takes effect
		// later in the frame.
		int count = BattleCharacterList.bossenemies.Count;
		while (i < count)
		{
			UnityEngine.Object.Destroy(BattleCharacterList.bossenemies[i].gameObject);
			i++;
		}
		int j = 0;
		int activeEnemyCount = BattleCharacterList.activeEnemies.Count;
		while (j < activeEnemyCount)
		{
			UnityEngine.Object.Destroy(BattleCharacterList.activeEnemies[j].gameObject);
			j++;
		}
		int k = 0;
		int enemyCount = BattleCharacterList.enemies.Count;
		while (k < enemyCount)
		{
			UnityEngine.Object.Destroy(BattleCharacterList.enemies[k].gameObject);
			k++;
		}
	}
}
