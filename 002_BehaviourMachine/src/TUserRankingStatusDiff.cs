/*
 * Compares earlier and later ranking-status snapshots, matched by type, type parameter and user.
 * Later records with no earlier match are returned as added. Matched pairs with any differing
 * field yield a difference record, together with the later record at the same index. The
 * dictionary and lists are static, so every call clears them first and copies them out with
 * ToArray, and only one call may run at a time. Records missing from the later snapshot are not
 * reported.
 */
using System.Collections.Generic;

public static class TUserRankingStatusDiff
{
	/// <summary>
	/// Difference records, each paired by index with the later record stored in gUpCurRefList.
	/// </summary>
	static List<TUserRankingStatus> gUpList = new List<TUserRankingStatus>();
	static List<TUserRankingStatus> gUpCurRefList = new List<TUserRankingStatus>();
	static List<TUserRankingStatus> gAddList = new List<TUserRankingStatus>();
	static Dictionary<string, TUserRankingStatus> gPrimaryKeyDicBefore = new Dictionary<string, TUserRankingStatus>();

	public static string PrimaryKey(this TUserRankingStatus aThis)
	{
		// The key puts type first and user_id last, with separators between the fields.
		return aThis.type.ToString() + "_" + aThis.type_param.ToString() + "_" + aThis.user_id.ToString();
	}

	//ブラウザのプライマリキーを比較して上がり値のみのオブジェクトを返す
	public static bool GetUp(TUserRankingStatus aBefore, TUserRankingStatus aAfter, ref TUserRankingStatus aUp)
	{
		// The type, type_param and user_id fields are copied from the earlier record. Each other
		// field becomes after minus before, and any nonzero difference makes the result true.
		TUserRankingStatus	lTrgUp = new TUserRankingStatus();
		bool		lIsUp = false;

		lTrgUp.type	= aBefore.type;
		lTrgUp.type_param	= aBefore.type_param;
		// Example: rank 10 before and 4 after stores -6, which still counts as a change.
		lTrgUp.rank	= aAfter.rank - aBefore.rank;

		if((!lIsUp) && (lTrgUp.rank != 0))
		{
			lIsUp = true;
		}
		lTrgUp.user_id	= aBefore.user_id;
		lTrgUp.score	= aAfter.score - aBefore.score;

		if((!lIsUp) && (lTrgUp.score != 0))
		{
			lIsUp = true;
		}
		// The equipment type and id fields are subtracted like counters, so replacing the
		// equipment gives a nonzero value and marks the record as changed.
		lTrgUp.equip_type	= aAfter.equip_type - aBefore.equip_type;

		if((!lIsUp) && (lTrgUp.equip_type != 0))
		{
			lIsUp = true;
		}
		lTrgUp.equip_id	= aAfter.equip_id - aBefore.equip_id;

		if((!lIsUp) && (lTrgUp.equip_id != 0))
		{
			lIsUp = true;
		}
		lTrgUp.user_equip_id	= aAfter.user_equip_id - aBefore.user_equip_id;

		if((!lIsUp) && (lTrgUp.user_equip_id != 0))
		{
			lIsUp = true;
		}
		lTrgUp.evaluation	= aAfter.evaluation - aBefore.evaluation;

		if((!lIsUp) && (lTrgUp.evaluation != 0))
		{
			lIsUp = true;
		}
		lTrgUp.atk	= aAfter.atk - aBefore.atk;

		if((!lIsUp) && (lTrgUp.atk != 0))
		{
			lIsUp = true;
		}
		lTrgUp.spell_atk	= aAfter.spell_atk - aBefore.spell_atk;

		if((!lIsUp) && (lTrgUp.spell_atk != 0))
		{
			lIsUp = true;
		}
		lTrgUp.lv	= aAfter.lv - aBefore.lv;

		if((!lIsUp) && (lTrgUp.lv != 0))
		{
			lIsUp = true;
		}
		lTrgUp.cost	= aAfter.cost - aBefore.cost;

		if((!lIsUp) && (lTrgUp.cost != 0))
		{
			lIsUp = true;
		}
		lTrgUp.skill_eval	= aAfter.skill_eval - aBefore.skill_eval;

		if((!lIsUp) && (lTrgUp.skill_eval != 0))
		{
			lIsUp = true;
		}

		if(lIsUp)
		{
			aUp = lTrgUp;
		}
		else
		{
			aUp = null;
		}

		return lIsUp;
	}

	//ブラウザのプライマリキーを比較して上がり値のみのオブジェクトと
	//新規登録のプライマリキーを返す
	public static void GetUpAdd(TUserRankingStatus[] aBeforeArr, TUserRankingStatus[] aAfterArr, out TUserRankingStatus[] aUpArr, out TUserRankingStatus[] aAddArr, out TUserRankingStatus[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		//比較前をキーに代入
		for(int i = 0; i < aBeforeArr.Length; ++i)
		{
			gPrimaryKeyDicBefore.Add(aBeforeArr[i].PrimaryKey(), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; ++i)
		{
			
			// Because type leads the key, the same user under another type or type_param is
			// treated as a new record.
			if(!gPrimaryKeyDicBefore.ContainsKey(aAfterArr[i].PrimaryKey()))
			{
				gAddList.Add(aAfterArr[i]);
			}
			else
			{
				TUserRankingStatus lUp = null;
				if(GetUp(gPrimaryKeyDicBefore[aAfterArr[i].PrimaryKey()], aAfterArr[i], ref lUp))
				{
					gUpList.Add(lUp);
					gUpCurRefList.Add(aAfterArr[i]);
				}
			}
		}

		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
