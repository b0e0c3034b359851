using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Matches old and new TGachaResult arrays by id and reports records new to the later array plus
/// records whose numeric fields differ. GetUpAdd builds a dictionary of the old records keyed by
/// PrimaryKey, walks the new array in order, and sends each matched pair through GetUp, which
/// returns a delta record. The static lists and dictionary are shared buffers, emptied at the start
/// of every GetUpAdd call, so the returned arrays are the only lasting output.
/// </summary>
public static class TGachaResultDiff
{
	private static List<TGachaResult> gUpList = new List<TGachaResult>();	
	private static List<TGachaResult> gUpCurRefList = new List<TGachaResult>();	
	private static List<TGachaResult> gAddList = new List<TGachaResult>();	
	private static Dictionary<string, TGachaResult> gPrimaryKeyDicBefore = new Dictionary<string, TGachaResult>();	
	
	/// <summary>
	/// id as decimal text, e.g. 42 becomes "42".
	/// </summary>
	public static string PrimaryKey(this TGachaResult aThis)	
	{	
		return aThis.id.ToString();	
	}	
	
	
	
	/// <summary>
	/// Every numeric field except id becomes after minus before; e.g. num 3 then 5 gives 2 and
	/// true. The flag latches once set, yet later deltas are still filled in.
	/// </summary>
	public static bool GetUp(TGachaResult aBefore, TGachaResult aAfter, ref TGachaResult aUp)
	{
		TGachaResult wkData = new TGachaResult();
		//ガチャ排出結果	
		bool wkInsert = false;
		// type is compared like the other numbers, while slot_list and present_box are never
		// compared, so string-only changes return false.
		wkData.type = aAfter.type - aBefore.type;
		if(wkInsert == false && wkData.type != 0){ 
			wkInsert = true; 
		}
		// id is copied, not subtracted, so the delta record keeps the key of the row it belongs
		// to.
		wkData.id = aBefore.id;
		wkData.num = aAfter.num - aBefore.num;
		if(wkInsert == false && wkData.num != 0){ 
			wkInsert = true; 
		}
		wkData.substitute_type = aAfter.substitute_type - aBefore.substitute_type;
		if(wkInsert == false && wkData.substitute_type != 0){ 
			wkInsert = true; 
		}
		wkData.substitute_id = aAfter.substitute_id - aBefore.substitute_id;
		if(wkInsert == false && wkData.substitute_id != 0){ 
			wkInsert = true; 
		}
		wkData.substitute_num = aAfter.substitute_num - aBefore.substitute_num;
		if(wkInsert == false && wkData.substitute_num != 0){ 
			wkInsert = true; 
		}
		// user_equip_id is a long, so this subtraction is done in 64 bits.
		wkData.user_equip_id = aAfter.user_equip_id - aBefore.user_equip_id;
		if(wkInsert == false && wkData.user_equip_id != 0){ 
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
	/// Outputs follow aAfterArr order, and aUpArr[i] pairs with aUpCurRefArr[i]; old records absent
	/// from aAfterArr produce nothing.
	/// </summary>
	public static void GetUpAdd(TGachaResult[] aBeforeArr, TGachaResult[] aAfterArr, out TGachaResult[] aUpArr, out TGachaResult[] aAddArr, out TGachaResult[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		for(int i = 0; i < aBeforeArr.Length; i++){
			// A second old record with the same id makes Dictionary.Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(PrimaryKey(aBeforeArr[i]), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; i++){
			if(gPrimaryKeyDicBefore.ContainsKey(PrimaryKey(aAfterArr[i])) == false){
				gAddList.Add(aAfterArr[i]);
				continue;
			}
			TGachaResult wkUpData = null;
			if(GetUp(gPrimaryKeyDicBefore[PrimaryKey(aAfterArr[i])], aAfterArr[i], ref wkUpData)){
				gUpList.Add(wkUpData);
				gUpCurRefList.Add(aAfterArr[i]);
			}
		}
		// ToArray copies the lists, so the next call's Clear does not empty these results.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
