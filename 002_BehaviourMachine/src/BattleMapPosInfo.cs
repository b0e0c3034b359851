/*
 * Collects the QuestStartPos and EnemySymbol components under this object into static lists when
 * enabled, and empties those lists on destroy, so lookups by quest id and symbol id work from
 * anywhere. The instance fields point at the same list objects as the static ones, so they change
 * along with them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleMapPosInfo : DefaultManagedExecInEdit
{
	public List<QuestStartPos> _QuestStartPosList = new List<QuestStartPos>();
	public List<EnemySymbol> _EnemySymbolList = new List<EnemySymbol>();

	//取得用の静的オブジェクト
	public static List<QuestStartPos> gQuestStartPosList = new List<QuestStartPos>();
	public static List<EnemySymbol> gEnemySymbolList = new List<EnemySymbol>();

	protected override void OnEnableRun()
	{
		base.OnEnableRun();

		// A later enabled instance replaces whatever an earlier one gathered.
		gQuestStartPosList.Clear();

		gQuestStartPosList.AddRange(this.GetComponentsInChildren<QuestStartPos>());

		gEnemySymbolList.Clear();

		gEnemySymbolList.AddRange(this.GetComponentsInChildren<EnemySymbol>());

		_QuestStartPosList= gQuestStartPosList;

		_EnemySymbolList = gEnemySymbolList;
	}

	//questIDが与えられた時に、出現するポジションを取得する
	public static bool GetQuestStartPos(int  aQuestId, out Vector3 aStartPos)
	{
		for(int i = 0; i < gQuestStartPosList.Count; i++)
		{
			if(gQuestStartPosList[i]._QuestId == aQuestId)
			{
				// Each offset lies in [-Range/2, Range/2], so with _Range 4 it falls between -2
				// and 2. The two offsets are applied along x and y.
				float randX = Random.Range(-gQuestStartPosList[i]._Range / 2, gQuestStartPosList[i]._Range / 2);
				float randZ = Random.Range(-gQuestStartPosList[i]._Range / 2, gQuestStartPosList[i]._Range / 2);

				aStartPos = gQuestStartPosList[i].transform.position + Vector3.right * randX + Vector3.up * randZ;
				
				return true;
			}
		}
		
		// When no start position has the given quest id, the method returns false with the origin.
		aStartPos = Vector3.zero;
		return false;
	}

	public static EnemySymbol GetEnemySymbolBySymbolId(int aSymbolId)
	{
		for(int i = 0; i < gEnemySymbolList.Count; i ++)
		{
			if(gEnemySymbolList[i]._SymbolId == aSymbolId)
			{
				return gEnemySymbolList[i];
			}
		}

		return null;
	}

	protected override void OnDestroyRun()
	{
		base.OnDestroyRun();

		gQuestStartPosList.Clear();

		gEnemySymbolList.Clear();
	}
}
