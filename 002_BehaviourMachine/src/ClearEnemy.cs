using System;
using UnityEngine;

/// <summary>
/// Debug button that destroys every boss, active enemy and queued enemy by walking the three shared
/// lists in BattleCharacterList.
/// </summary>
public class ClearEnemy : MonoBehaviour
{
	public void OnClick()
	{
		int i = 0;
		// Each count is read once before its loop, so the loop walks the list as it stood when the
		// loop began.
		int count = BattleCharacterList.bossenemies.Count;
		while (i < count)
		{
			UnityEngine.Object.Destroy(BattleCharacterList.bossenemies[i].gameObject);
			i++;
		}
		int j = 0;
		int count2 = BattleCharacterList.activeEnemies.Count;
		while (j < count2)
		{
			UnityEngine.Object.Destroy(BattleCharacterList.activeEnemies[j].gameObject);
			j++;
		}
		int k = 0;
		int count3 = BattleCharacterList.enemies.Count;
		while (k < count3)
		{
			UnityEngine.Object.Destroy(BattleCharacterList.enemies[k].gameObject);
			k++;
		}
	}
}
