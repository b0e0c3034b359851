/*
 * Compares earlier and later snapshots of reward-exchange records keyed by user, event and reward
 * id. New keys in the later snapshot are returned as added. For matched keys, GetUp gives a record
 * holding the change in times. Shared static collections are cleared on each call, so one call
 * must finish before the next starts.
 */
using System.Collections.Generic;

public static class TUserRewardExchangedDiff
{
	static List<TUserRewardExchanged> gUpList = new List<TUserRewardExchanged>();
	static List<TUserRewardExchanged> gUpCurRefList = new List<TUserRewardExchanged>();
	static List<TUserRewardExchanged> gAddList = new List<TUserRewardExchanged>();
	static Dictionary<string, TUserRewardExchanged> gPrimaryKeyDicBefore = new Dictionary<string, TUserRewardExchanged>();

	public static string PrimaryKey(this TUserRewardExchanged aThis)
	{
		return aThis.user_id.ToString() + "_" + aThis.event_id.ToString() + "_" + aThis.reward_id.ToString();
	}

	//ブラウザのプライマリキーを比較して上がり値のみのオブジェクトを返す
	public static bool GetUp(TUserRewardExchanged aBefore, TUserRewardExchanged aAfter, ref TUserRewardExchanged aUp)
	{
		TUserRewardExchanged	lTrgUp = new TUserRewardExchanged();
		bool		lIsUp = false;

		lTrgUp.user_id	= aBefore.user_id;
		lTrgUp.event_id	= aBefore.event_id;
		lTrgUp.reward_id	= aBefore.reward_id;
		// times is the only compared field. For example, 3 before and 5 after returns a copy with
		// times 2, while equal times return false and set aUp to null.
		lTrgUp.times	= aAfter.times - aBefore.times;

		if((!lIsUp) && (lTrgUp.times != 0))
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
	public static void GetUpAdd(TUserRewardExchanged[] aBeforeArr, TUserRewardExchanged[] aAfterArr, out TUserRewardExchanged[] aUpArr, out TUserRewardExchanged[] aAddArr, out TUserRewardExchanged[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		//比較前をキーに代入
		for(int i = 0; i < aBeforeArr.Length; ++i)
		{
			// Keys join user, event and reward ids with a separator, so each id triple has its own key.
			gPrimaryKeyDicBefore.Add(aBeforeArr[i].PrimaryKey(), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; ++i)
		{
			
			// A later record whose key is absent from the earlier snapshot is added without being
			// compared.
			if(!gPrimaryKeyDicBefore.ContainsKey(aAfterArr[i].PrimaryKey()))
			{
				gAddList.Add(aAfterArr[i]);
			}
			else
			{
				TUserRewardExchanged lUp = null;
				if(GetUp(gPrimaryKeyDicBefore[aAfterArr[i].PrimaryKey()], aAfterArr[i], ref lUp))
				{
					gUpList.Add(lUp);
					gUpCurRefList.Add(aAfterArr[i]);
				}
			}
		}

		// The arrays are fresh copies, so the next call clearing the shared lists does not change
		// them.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
