/*
 * Matches old and new TUserAchievement arrays by user_id and achieve_id, reporting records new to
 * the later array and records whose received value changed. GetUpAdd indexes the old array by
 * PrimaryKey and calls GetUp on each matched pair. The static lists and dictionary are shared
 * buffers, cleared at the start of every GetUpAdd call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TUserAchievementDiff
{
	private static List<TUserAchievement> gUpList = new List<TUserAchievement>();	
	private static List<TUserAchievement> gUpCurRefList = new List<TUserAchievement>();	
	private static List<TUserAchievement> gAddList = new List<TUserAchievement>();	
	private static Dictionary<string, TUserAchievement> gPrimaryKeyDicBefore = new Dictionary<string, TUserAchievement>();	
	
	/// <summary>
	/// The two ids are joined as decimal text with no separator: user 7 and achievement 12 give
	/// "712".
	/// </summary>
	public static string PrimaryKey(this TUserAchievement aThis)	
	{	
		return aThis.user_id.ToString() + aThis.achieve_id.ToString();	
	}	
	
	
	
	/// <summary>
	/// Both key ids are copied from aBefore, and received becomes the delta; e.g. 0 then 1 gives 1
	/// and true.
	/// </summary>
	public static bool GetUp(TUserAchievement aBefore, TUserAchievement aAfter, ref TUserAchievement aUp)
	{
		TUserAchievement wkData = new TUserAchievement();
		//ユーザー実績	
		bool wkInsert = false;
		wkData.user_id = aBefore.user_id;
		wkData.achieve_id = aBefore.achieve_id;
		wkData.received = aAfter.received - aBefore.received;
		if(wkInsert == false && wkData.received != 0){ 
			wkInsert = true; 
		}
		if(wkInsert == true) {
			aUp = wkData;
		} else {
			aUp = null; 
		}
		return wkInsert;
	}
	
	/// <summary>
	/// Results follow aAfterArr order, with aUpArr[i] matching aUpCurRefArr[i].
	/// </summary>
	public static void GetUpAdd(TUserAchievement[] aBeforeArr, TUserAchievement[] aAfterArr, out TUserAchievement[] aUpArr, out TUserAchievement[] aAddArr, out TUserAchievement[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		for(int i = 0; i < aBeforeArr.Length; i++){
			// A repeated key among the old records makes Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(PrimaryKey(aBeforeArr[i]), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; i++){
			if(gPrimaryKeyDicBefore.ContainsKey(PrimaryKey(aAfterArr[i])) == false){
				gAddList.Add(aAfterArr[i]);
				continue;
			}
			TUserAchievement wkUpData = null;
			if(GetUp(gPrimaryKeyDicBefore[PrimaryKey(aAfterArr[i])], aAfterArr[i], ref wkUpData)){
				gUpList.Add(wkUpData);
				gUpCurRefList.Add(aAfterArr[i]);
			}
		}
		// The lists are copied out, so the next call's Clear leaves these arrays intact.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
