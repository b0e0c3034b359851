/*
 * Matches old and new TUserDeviceData arrays by user_id and returns records new to the later
 * array. GetUpAdd indexes the old records by PrimaryKey and sends each matched pair to GetUp. The
 * static lists and dictionary are shared buffers, cleared at the start of each call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TUserDeviceDataDiff
{
	private static List<TUserDeviceData> gUpList = new List<TUserDeviceData>();	
	private static List<TUserDeviceData> gUpCurRefList = new List<TUserDeviceData>();	
	private static List<TUserDeviceData> gAddList = new List<TUserDeviceData>();	
	private static Dictionary<string, TUserDeviceData> gPrimaryKeyDicBefore = new Dictionary<string, TUserDeviceData>();	
	
	/// <summary>
	/// user_id as decimal text.
	/// </summary>
	public static string PrimaryKey(this TUserDeviceData aThis)	
	{	
		return aThis.user_id.ToString();	
	}	
	
	
	
	/// <summary>
	/// No field is compared, so wkInsert stays false: this returns false every time and sets aUp to
	/// null.
	/// </summary>
	public static bool GetUp(TUserDeviceData aBefore, TUserDeviceData aAfter, ref TUserDeviceData aUp)
	{
		TUserDeviceData wkData = new TUserDeviceData();
		//ユーザーデバイスデータ	
		bool wkInsert = false;
		wkData.user_id = aBefore.user_id;
		if(wkInsert == true) {
			aUp = wkData;
		} else {
			aUp = null; 
		}
		return wkInsert;
	}
	
	/// <summary>
	/// Because GetUp never returns true, aUpArr and aUpCurRefArr come back empty, and only user_ids
	/// new to aAfterArr appear in aAddArr.
	/// </summary>
	public static void GetUpAdd(TUserDeviceData[] aBeforeArr, TUserDeviceData[] aAfterArr, out TUserDeviceData[] aUpArr, out TUserDeviceData[] aAddArr, out TUserDeviceData[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		for(int i = 0; i < aBeforeArr.Length; i++){
			// A repeated user_id among the old records makes Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(PrimaryKey(aBeforeArr[i]), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; i++){
			if(gPrimaryKeyDicBefore.ContainsKey(PrimaryKey(aAfterArr[i])) == false){
				gAddList.Add(aAfterArr[i]);
				continue;
			}
			TUserDeviceData wkUpData = null;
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
