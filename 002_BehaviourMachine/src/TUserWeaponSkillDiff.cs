/*
 * Compares earlier and later weapon-skill snapshots keyed by user and weapon type. It returns
 * later records with new keys as added. For matched pairs it returns a record holding the change
 * in points and levels, along with the later record at the same index. The static collections are
 * cleared at the start of every GetUpAdd call, so only one call may run at a time.
 */
using System.Collections.Generic;

public static class TUserWeaponSkillDiff
{
	static List<TUserWeaponSkill> gUpList = new List<TUserWeaponSkill>();
	static List<TUserWeaponSkill> gUpCurRefList = new List<TUserWeaponSkill>();
	static List<TUserWeaponSkill> gAddList = new List<TUserWeaponSkill>();
	static Dictionary<string, TUserWeaponSkill> gPrimaryKeyDicBefore = new Dictionary<string, TUserWeaponSkill>();

	public static string PrimaryKey(this TUserWeaponSkill aThis)
	{
		// The key is the user_id digits followed by the type text, with no separator.
		return aThis.user_id.ToString() + aThis.type.ToString();
	}

	//ブラウザのプライマリキーを比較して上がり値のみのオブジェクトを返す
	public static bool GetUp(TUserWeaponSkill aBefore, TUserWeaponSkill aAfter, ref TUserWeaponSkill aUp)
	{
		TUserWeaponSkill	lTrgUp = new TUserWeaponSkill();
		bool		lIsUp = false;

		lTrgUp.user_id	= aBefore.user_id;
		lTrgUp.type	= aBefore.type;
		// point, max_lv and received_lv are subtracted. For example, point 10 before and 30 after
		// with both levels unchanged gives point 20, level differences of 0, and a true result.
		lTrgUp.point	= aAfter.point - aBefore.point;

		if((!lIsUp) && (lTrgUp.point != 0))
		{
			lIsUp = true;
		}
		lTrgUp.max_lv	= aAfter.max_lv - aBefore.max_lv;

		if((!lIsUp) && (lTrgUp.max_lv != 0))
		{
			lIsUp = true;
		}
		lTrgUp.received_lv	= aAfter.received_lv - aBefore.received_lv;

		if((!lIsUp) && (lTrgUp.received_lv != 0))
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
	public static void GetUpAdd(TUserWeaponSkill[] aBeforeArr, TUserWeaponSkill[] aAfterArr, out TUserWeaponSkill[] aUpArr, out TUserWeaponSkill[] aAddArr, out TUserWeaponSkill[] aUpCurRefArr)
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
			
			// A weapon type the user did not have before is returned whole as added.
			if(!gPrimaryKeyDicBefore.ContainsKey(aAfterArr[i].PrimaryKey()))
			{
				gAddList.Add(aAfterArr[i]);
			}
			else
			{
				TUserWeaponSkill lUp = null;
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
