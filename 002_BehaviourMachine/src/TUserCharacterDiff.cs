/*
 * Compares old and new TUserCharacter arrays matched by id, sorting records new to the later array
 * into an add list and records whose appearance numbers changed into an update list. GetUpAdd
 * indexes the old records by PrimaryKey, walks the new array in order, and asks GetUp for each
 * matched pair's deltas. The static lists and dictionary are shared buffers, emptied at the start
 * of every GetUpAdd call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TUserCharacterDiff
{
	private static List<TUserCharacter> gUpList = new List<TUserCharacter>();	
	private static List<TUserCharacter> gUpCurRefList = new List<TUserCharacter>();	
	private static List<TUserCharacter> gAddList = new List<TUserCharacter>();	
	private static Dictionary<string, TUserCharacter> gPrimaryKeyDicBefore = new Dictionary<string, TUserCharacter>();	
	
	/// <summary>
	/// id as decimal text, so id 5 gives "5".
	/// </summary>
	public static string PrimaryKey(this TUserCharacter aThis)	
	{	
		return aThis.id.ToString();	
	}	
	
	
	
	/// <summary>
	/// id is copied, and gender, hair, face and voice become after minus before; e.g. hair 2 then 5
	/// gives 3 and true.
	/// </summary>
	public static bool GetUp(TUserCharacter aBefore, TUserCharacter aAfter, ref TUserCharacter aUp)
	{
		TUserCharacter wkData = new TUserCharacter();
		//ユーザーキャラクター	
		bool wkInsert = false;
		wkData.id = aBefore.id;
		wkData.gender = aAfter.gender - aBefore.gender;
		if(wkInsert == false && wkData.gender != 0){ 
			wkInsert = true; 
		}
		wkData.hair = aAfter.hair - aBefore.hair;
		if(wkInsert == false && wkData.hair != 0){ 
			wkInsert = true; 
		}
		wkData.face = aAfter.face - aBefore.face;
		if(wkInsert == false && wkData.face != 0){ 
			wkInsert = true; 
		}
		wkData.voice = aAfter.voice - aBefore.voice;
		if(wkInsert == false && wkData.voice != 0){ 
			wkInsert = true; 
		}
		// Returning null when nothing differs lets GetUpAdd skip unchanged rows.
		if(wkInsert == true) {
			aUp = wkData;
		} else {
			aUp = null; 
		}
		return wkInsert;
	}
	
	/// <summary>
	/// aUpArr[i] pairs with aUpCurRefArr[i]; old ids missing from aAfterArr are not reported.
	/// </summary>
	public static void GetUpAdd(TUserCharacter[] aBeforeArr, TUserCharacter[] aAfterArr, out TUserCharacter[] aUpArr, out TUserCharacter[] aAddArr, out TUserCharacter[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		for(int i = 0; i < aBeforeArr.Length; i++){
			// A repeated id among the old records makes Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(PrimaryKey(aBeforeArr[i]), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; i++){
			if(gPrimaryKeyDicBefore.ContainsKey(PrimaryKey(aAfterArr[i])) == false){
				gAddList.Add(aAfterArr[i]);
				continue;
			}
			TUserCharacter wkUpData = null;
			if(GetUp(gPrimaryKeyDicBefore[PrimaryKey(aAfterArr[i])], aAfterArr[i], ref wkUpData)){
				gUpList.Add(wkUpData);
				gUpCurRefList.Add(aAfterArr[i]);
			}
		}
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
