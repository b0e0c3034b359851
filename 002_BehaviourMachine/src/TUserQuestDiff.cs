/*
 * Compares an earlier and a later snapshot of quest records, matched by a user, area and quest
 * key. It reports which later records are new, and for each matched pair whose values differ it
 * gives a record holding only the differences. GetUpAdd indexes the earlier snapshot in a static
 * dictionary, then walks the later snapshot and calls GetUp for each match. The static collections
 * are shared by all callers and cleared at the start of each call, so calls must not overlap.
 * Records found only in the earlier snapshot are not reported.
 */
using System.Collections.Generic;

public static class TUserQuestDiff
{
	static List<TUserQuest> gUpList = new List<TUserQuest>();
	/// <summary>
	/// Holds the later record for each entry of gUpList, at the same index.
	/// </summary>
	static List<TUserQuest> gUpCurRefList = new List<TUserQuest>();
	static List<TUserQuest> gAddList = new List<TUserQuest>();
	static Dictionary<string, TUserQuest> gPrimaryKeyDicBefore = new Dictionary<string, TUserQuest>();

	public static string PrimaryKey(this TUserQuest aThis)
	{
		// Parts are joined with a separator so that ids of different lengths cannot produce the
		// same key.
		return aThis.user_id.ToString() + "_" + aThis.area_id.ToString() + "_" + aThis.quest_id.ToString();
	}

	//ブラウザのプライマリキーを比較して上がり値のみのオブジェクトを返す
	public static bool GetUp(TUserQuest aBefore, TUserQuest aAfter, ref TUserQuest aUp)
	{
		// Key fields are copied from the earlier record, and every other field becomes after minus
		// before, so a drop shows as a negative value. For example, plays going from 5 to 7 with
		// nothing else changed gives plays 2, every other difference 0, and a true result.
		TUserQuest	lTrgUp = new TUserQuest();
		bool		lIsUp = false;

		lTrgUp.user_id	= aBefore.user_id;
		lTrgUp.area_id	= aBefore.area_id;
		lTrgUp.quest_id	= aBefore.quest_id;
		lTrgUp.plays	= aAfter.plays - aBefore.plays;

		if((!lIsUp) && (lTrgUp.plays != 0))
		{
			lIsUp = true;
		}
		lTrgUp.clears	= aAfter.clears - aBefore.clears;

		if((!lIsUp) && (lTrgUp.clears != 0))
		{
			lIsUp = true;
		}
		lTrgUp.continues	= aAfter.continues - aBefore.continues;

		if((!lIsUp) && (lTrgUp.continues != 0))
		{
			lIsUp = true;
		}
		lTrgUp.max_hits	= aAfter.max_hits - aBefore.max_hits;

		if((!lIsUp) && (lTrgUp.max_hits != 0))
		{
			lIsUp = true;
		}
		lTrgUp.max_damaged	= aAfter.max_damaged - aBefore.max_damaged;

		if((!lIsUp) && (lTrgUp.max_damaged != 0))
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
	public static void GetUpAdd(TUserQuest[] aBeforeArr, TUserQuest[] aAfterArr, out TUserQuest[] aUpArr, out TUserQuest[] aAddArr, out TUserQuest[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		//比較前をキーに代入
		for(int i = 0; i < aBeforeArr.Length; ++i)
		{
			// Dictionary.Add throws if two earlier records produce the same key.
			gPrimaryKeyDicBefore.Add(aBeforeArr[i].PrimaryKey(), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; ++i)
		{
			
			if(!gPrimaryKeyDicBefore.ContainsKey(aAfterArr[i].PrimaryKey()))
			{
				gAddList.Add(aAfterArr[i]);
			}
			else
			{
				TUserQuest lUp = null;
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
