/*
 * Compares earlier and later snapshots of user titles keyed by user and title id. Later titles
 * with unseen keys are returned as added. For matched titles, GetUp reports the change in the
 * selected flag. The static collections are shared and reset at the start of every GetUpAdd call.
 */
using System.Collections.Generic;

public static class TUserTitleDiff
{
	static List<TUserTitle> gUpList = new List<TUserTitle>();
	static List<TUserTitle> gUpCurRefList = new List<TUserTitle>();
	static List<TUserTitle> gAddList = new List<TUserTitle>();
	static Dictionary<string, TUserTitle> gPrimaryKeyDicBefore = new Dictionary<string, TUserTitle>();

	public static string PrimaryKey(this TUserTitle aThis)
	{
		// The key is the digits of the two ids written back to back, with no separator.
		return aThis.user_id.ToString() + aThis.title_id.ToString();
	}

	//ブラウザのプライマリキーを比較して上がり値のみのオブジェクトを返す
	public static bool GetUp(TUserTitle aBefore, TUserTitle aAfter, ref TUserTitle aUp)
	{
		TUserTitle	lTrgUp = new TUserTitle();
		bool		lIsUp = false;

		lTrgUp.user_id	= aBefore.user_id;
		lTrgUp.title_id	= aBefore.title_id;
		// selected is the only compared field; for example, 0 to 1 stores 1 and 1 to 0 stores -1,
		// and both count as a change.
		lTrgUp.selected	= aAfter.selected - aBefore.selected;

		if((!lIsUp) && (lTrgUp.selected != 0))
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
	public static void GetUpAdd(TUserTitle[] aBeforeArr, TUserTitle[] aAfterArr, out TUserTitle[] aUpArr, out TUserTitle[] aAddArr, out TUserTitle[] aUpCurRefArr)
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
			
			if(!gPrimaryKeyDicBefore.ContainsKey(aAfterArr[i].PrimaryKey()))
			{
				gAddList.Add(aAfterArr[i]);
			}
			else
			{
				TUserTitle lUp = null;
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
