/*
 * Splits a new array of TCampaignSerialList records against an old one, matched by serial_code,
 * into records that are new and records whose numbers changed. GetUpAdd indexes the old array by
 * PrimaryKey, then calls GetUp on each matched pair to get a record of deltas. The static lists
 * and dictionary are shared buffers, cleared at the start of every GetUpAdd call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TCampaignSerialListDiff
{
	/// <summary>
	/// Reused buffers; results leave only through the ToArray copies.
	/// </summary>
	private static List<TCampaignSerialList> gUpList = new List<TCampaignSerialList>();	
	private static List<TCampaignSerialList> gUpCurRefList = new List<TCampaignSerialList>();	
	private static List<TCampaignSerialList> gAddList = new List<TCampaignSerialList>();	
	private static Dictionary<string, TCampaignSerialList> gPrimaryKeyDicBefore = new Dictionary<string, TCampaignSerialList>();	
	
	public static string PrimaryKey(this TCampaignSerialList aThis)	
	{	
		return aThis.serial_code;	
	}	
	
	
	
	/// <summary>
	/// Fills aUp with after-minus-before deltas for use_once and campaign_id; e.g. use_once going
	/// from 1 to 0 gives -1 and returns true. serial_code and used_at are left unset.
	/// </summary>
	public static bool GetUp(TCampaignSerialList aBefore, TCampaignSerialList aAfter, ref TCampaignSerialList aUp)
	{
		TCampaignSerialList wkData = new TCampaignSerialList();
		//キャンペーン用シリアル番号リスト(専用シリアルコードリスト)	
		bool wkInsert = false;
		wkData.use_once = aAfter.use_once - aBefore.use_once;
		if(wkInsert == false && wkData.use_once != 0){ 
			wkInsert = true; 
		}
		wkData.campaign_id = aAfter.campaign_id - aBefore.campaign_id;
		if(wkInsert == false && wkData.campaign_id != 0){ 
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
	/// aUpArr[i] is the delta for aUpCurRefArr[i], the new record itself; old records missing from
	/// aAfterArr are not reported.
	/// </summary>
	public static void GetUpAdd(TCampaignSerialList[] aBeforeArr, TCampaignSerialList[] aAfterArr, out TCampaignSerialList[] aUpArr, out TCampaignSerialList[] aAddArr, out TCampaignSerialList[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		for(int i = 0; i < aBeforeArr.Length; i++){
			// Dictionary.Add throws ArgumentException if two old records share a serial_code.
			gPrimaryKeyDicBefore.Add(PrimaryKey(aBeforeArr[i]), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; i++){
			// Keys absent from the old array go to the add list unchanged; a duplicate new key is
			// added each time.
			if(gPrimaryKeyDicBefore.ContainsKey(PrimaryKey(aAfterArr[i])) == false){
				gAddList.Add(aAfterArr[i]);
				continue;
			}
			TCampaignSerialList wkUpData = null;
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
