/*
 * Matches old and new TUserDevice arrays by id, reporting records new to the later array and
 * records whose mod_delete_flag changed. GetUpAdd indexes the old records by PrimaryKey and passes
 * each matched pair to GetUp. The static lists and dictionary are shared buffers, cleared at the
 * start of every GetUpAdd call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TUserDeviceDiff
{
	private static List<TUserDevice> gUpList = new List<TUserDevice>();	
	private static List<TUserDevice> gUpCurRefList = new List<TUserDevice>();	
	private static List<TUserDevice> gAddList = new List<TUserDevice>();	
	private static Dictionary<string, TUserDevice> gPrimaryKeyDicBefore = new Dictionary<string, TUserDevice>();	
	
	/// <summary>
	/// id as decimal text.
	/// </summary>
	public static string PrimaryKey(this TUserDevice aThis)	
	{	
		return aThis.id.ToString();	
	}	
	
	
	
	/// <summary>
	/// Only mod_delete_flag is compared, e.g. 0 then 1 gives 1 and true; string changes to uuid or
	/// token return false.
	/// </summary>
	public static bool GetUp(TUserDevice aBefore, TUserDevice aAfter, ref TUserDevice aUp)
	{
		TUserDevice wkData = new TUserDevice();
		//ユーザーデバイス	
		bool wkInsert = false;
		wkData.id = aBefore.id;
		wkData.mod_delete_flag = aAfter.mod_delete_flag - aBefore.mod_delete_flag;
		if(wkInsert == false && wkData.mod_delete_flag != 0){ 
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
	/// aUpArr[i] pairs with aUpCurRefArr[i]; ids present only in aBeforeArr produce no output.
	/// </summary>
	public static void GetUpAdd(TUserDevice[] aBeforeArr, TUserDevice[] aAfterArr, out TUserDevice[] aUpArr, out TUserDevice[] aAddArr, out TUserDevice[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		for(int i = 0; i < aBeforeArr.Length; i++){
			// A repeated id in aBeforeArr makes Dictionary.Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(PrimaryKey(aBeforeArr[i]), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; i++){
			if(gPrimaryKeyDicBefore.ContainsKey(PrimaryKey(aAfterArr[i])) == false){
				gAddList.Add(aAfterArr[i]);
				continue;
			}
			TUserDevice wkUpData = null;
			if(GetUp(gPrimaryKeyDicBefore[PrimaryKey(aAfterArr[i])], aAfterArr[i], ref wkUpData)){
				gUpList.Add(wkUpData);
				gUpCurRefList.Add(aAfterArr[i]);
			}
		}
		// ToArray copies the lists, so these results survive the next call's Clear.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
