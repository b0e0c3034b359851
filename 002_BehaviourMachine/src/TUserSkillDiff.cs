/*
 * Compares earlier and later snapshots of user skill records keyed by user, skill and level. It
 * returns added records and, for matched keys, the change in num. Because lv is part of the key, a
 * skill whose level changes is reported as an added record under its new key. The static lists are
 * reset on each call and copied out.
 */
using System.Collections.Generic;

public static class TUserSkillDiff
{
	static List<TUserSkill> gUpList = new List<TUserSkill>();
	static List<TUserSkill> gUpCurRefList = new List<TUserSkill>();
	static List<TUserSkill> gAddList = new List<TUserSkill>();
	static Dictionary<string, TUserSkill> gPrimaryKeyDicBefore = new Dictionary<string, TUserSkill>();

	public static string PrimaryKey(this TUserSkill aThis)
	{
		return aThis.user_id.ToString() + "_" + aThis.skill_id.ToString() + "_" + aThis.lv.ToString();
	}

	//ブラウザのプライマリキーを比較して上がり値のみのオブジェクトを返す
	public static bool GetUp(TUserSkill aBefore, TUserSkill aAfter, ref TUserSkill aUp)
	{
		TUserSkill	lTrgUp = new TUserSkill();
		bool		lIsUp = false;

		lTrgUp.user_id	= aBefore.user_id;
		lTrgUp.skill_id	= aBefore.skill_id;
		lTrgUp.lv	= aBefore.lv;
		// Only num is compared; for example, num 1 before and 4 after gives num 3 and a true
		// result.
		lTrgUp.num	= aAfter.num - aBefore.num;

		if((!lIsUp) && (lTrgUp.num != 0))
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
	public static void GetUpAdd(TUserSkill[] aBeforeArr, TUserSkill[] aAfterArr, out TUserSkill[] aUpArr, out TUserSkill[] aAddArr, out TUserSkill[] aUpCurRefArr)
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
			
			// A new level of an existing skill lands here, because the key includes lv.
			if(!gPrimaryKeyDicBefore.ContainsKey(aAfterArr[i].PrimaryKey()))
			{
				gAddList.Add(aAfterArr[i]);
			}
			else
			{
				TUserSkill lUp = null;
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
