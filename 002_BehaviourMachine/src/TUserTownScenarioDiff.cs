/*
 * Compares earlier and later town-scenario snapshots keyed by user and scenario id. It returns
 * later records with unseen keys as added, plus a difference record for matched records whose
 * scenario_id differs. The shared static lists and dictionary are cleared on each call and copied
 * out with ToArray.
 */
using System.Collections.Generic;

public static class TUserTownScenarioDiff
{
	static List<TUserTownScenario> gUpList = new List<TUserTownScenario>();
	static List<TUserTownScenario> gUpCurRefList = new List<TUserTownScenario>();
	static List<TUserTownScenario> gAddList = new List<TUserTownScenario>();
	static Dictionary<string, TUserTownScenario> gPrimaryKeyDicBefore = new Dictionary<string, TUserTownScenario>();

	public static string PrimaryKey(this TUserTownScenario aThis)
	{
		return aThis.user_id.ToString() + aThis.scenario_id.ToString();
	}

	//ブラウザのプライマリキーを比較して上がり値のみのオブジェクトを返す
	public static bool GetUp(TUserTownScenario aBefore, TUserTownScenario aAfter, ref TUserTownScenario aUp)
	{
		TUserTownScenario	lTrgUp = new TUserTownScenario();
		bool		lIsUp = false;

		lTrgUp.user_id	= aBefore.user_id;
		// scenario_id, which is also part of the key, is the only field subtracted; an unchanged
		// value gives 0, a false result and a null aUp.
		lTrgUp.scenario_id	= aAfter.scenario_id - aBefore.scenario_id;

		if((!lIsUp) && (lTrgUp.scenario_id != 0))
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
	public static void GetUpAdd(TUserTownScenario[] aBeforeArr, TUserTownScenario[] aAfterArr, out TUserTownScenario[] aUpArr, out TUserTownScenario[] aAddArr, out TUserTownScenario[] aUpCurRefArr)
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
			
			// A later record with an unseen key goes to the added list without being compared.
			if(!gPrimaryKeyDicBefore.ContainsKey(aAfterArr[i].PrimaryKey()))
			{
				gAddList.Add(aAfterArr[i]);
			}
			else
			{
				TUserTownScenario lUp = null;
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
