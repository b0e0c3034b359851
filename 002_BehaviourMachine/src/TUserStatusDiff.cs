/*
 * Compares earlier and later snapshots of user status records, keyed by user alone. It reports
 * users that are new in the later snapshot and, for existing users, a record holding the change in
 * every stat and counter. The dictionary and lists are static and shared, are cleared at the start
 * of GetUpAdd, and are copied to new arrays at the end, so calls must not overlap.
 */
using System.Collections.Generic;

public static class TUserStatusDiff
{
	static List<TUserStatus> gUpList = new List<TUserStatus>();
	static List<TUserStatus> gUpCurRefList = new List<TUserStatus>();
	static List<TUserStatus> gAddList = new List<TUserStatus>();
	static Dictionary<string, TUserStatus> gPrimaryKeyDicBefore = new Dictionary<string, TUserStatus>();

	public static string PrimaryKey(this TUserStatus aThis)
	{
		// With user_id as the whole key, two earlier records for one user make the Dictionary.Add
		// call below throw.
		return aThis.user_id.ToString();
	}

	//ブラウザのプライマリキーを比較して上がり値のみのオブジェクトを返す
	public static bool GetUp(TUserStatus aBefore, TUserStatus aAfter, ref TUserStatus aUp)
	{
		// Only user_id is copied from the earlier record; every other field is stored as after
		// minus before. For example, golds going from 100 to 250 with hp unchanged gives golds
		// 150, hp 0, and a true result.
		TUserStatus	lTrgUp = new TUserStatus();
		bool		lIsUp = false;

		lTrgUp.user_id	= aBefore.user_id;
		lTrgUp.overall	= aAfter.overall - aBefore.overall;

		// The !lIsUp test only stops the flag from being set again; every later field is still
		// computed, so the returned record carries all differences.
		if((!lIsUp) && (lTrgUp.overall != 0))
		{
			lIsUp = true;
		}
		lTrgUp.cost	= aAfter.cost - aBefore.cost;

		if((!lIsUp) && (lTrgUp.cost != 0))
		{
			lIsUp = true;
		}
		lTrgUp.hp	= aAfter.hp - aBefore.hp;

		if((!lIsUp) && (lTrgUp.hp != 0))
		{
			lIsUp = true;
		}
		lTrgUp.atk	= aAfter.atk - aBefore.atk;

		if((!lIsUp) && (lTrgUp.atk != 0))
		{
			lIsUp = true;
		}
		lTrgUp.def	= aAfter.def - aBefore.def;

		if((!lIsUp) && (lTrgUp.def != 0))
		{
			lIsUp = true;
		}
		lTrgUp.spell_atk	= aAfter.spell_atk - aBefore.spell_atk;

		if((!lIsUp) && (lTrgUp.spell_atk != 0))
		{
			lIsUp = true;
		}
		lTrgUp.spell_def	= aAfter.spell_def - aBefore.spell_def;

		if((!lIsUp) && (lTrgUp.spell_def != 0))
		{
			lIsUp = true;
		}
		lTrgUp.avoid	= aAfter.avoid - aBefore.avoid;

		if((!lIsUp) && (lTrgUp.avoid != 0))
		{
			lIsUp = true;
		}
		lTrgUp.critical	= aAfter.critical - aBefore.critical;

		if((!lIsUp) && (lTrgUp.critical != 0))
		{
			lIsUp = true;
		}
		lTrgUp.stagger_atk	= aAfter.stagger_atk - aBefore.stagger_atk;

		if((!lIsUp) && (lTrgUp.stagger_atk != 0))
		{
			lIsUp = true;
		}
		lTrgUp.stagger_def	= aAfter.stagger_def - aBefore.stagger_def;

		if((!lIsUp) && (lTrgUp.stagger_def != 0))
		{
			lIsUp = true;
		}
		lTrgUp.down_atk	= aAfter.down_atk - aBefore.down_atk;

		if((!lIsUp) && (lTrgUp.down_atk != 0))
		{
			lIsUp = true;
		}
		lTrgUp.down_def	= aAfter.down_def - aBefore.down_def;

		if((!lIsUp) && (lTrgUp.down_def != 0))
		{
			lIsUp = true;
		}
		lTrgUp.quests_clear	= aAfter.quests_clear - aBefore.quests_clear;

		if((!lIsUp) && (lTrgUp.quests_clear != 0))
		{
			lIsUp = true;
		}
		lTrgUp.battle_combos	= aAfter.battle_combos - aBefore.battle_combos;

		if((!lIsUp) && (lTrgUp.battle_combos != 0))
		{
			lIsUp = true;
		}
		lTrgUp.weapon_skills	= aAfter.weapon_skills - aBefore.weapon_skills;

		if((!lIsUp) && (lTrgUp.weapon_skills != 0))
		{
			lIsUp = true;
		}
		lTrgUp.lucks	= aAfter.lucks - aBefore.lucks;

		if((!lIsUp) && (lTrgUp.lucks != 0))
		{
			lIsUp = true;
		}
		lTrgUp.golds	= aAfter.golds - aBefore.golds;

		if((!lIsUp) && (lTrgUp.golds != 0))
		{
			lIsUp = true;
		}
		lTrgUp.friends	= aAfter.friends - aBefore.friends;

		if((!lIsUp) && (lTrgUp.friends != 0))
		{
			lIsUp = true;
		}
		lTrgUp.equip_evolves	= aAfter.equip_evolves - aBefore.equip_evolves;

		if((!lIsUp) && (lTrgUp.equip_evolves != 0))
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
	public static void GetUpAdd(TUserStatus[] aBeforeArr, TUserStatus[] aAfterArr, out TUserStatus[] aUpArr, out TUserStatus[] aAddArr, out TUserStatus[] aUpCurRefArr)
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
			
			// A user present only in the later snapshot is returned whole as added.
			if(!gPrimaryKeyDicBefore.ContainsKey(aAfterArr[i].PrimaryKey()))
			{
				gAddList.Add(aAfterArr[i]);
			}
			else
			{
				TUserStatus lUp = null;
				if(GetUp(gPrimaryKeyDicBefore[aAfterArr[i].PrimaryKey()], aAfterArr[i], ref lUp))
				{
					gUpList.Add(lUp);
					gUpCurRefList.Add(aAfterArr[i]);
				}
			}
		}

		// Each output array is a copy, so it remains valid after the next call clears the shared
		// lists.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
