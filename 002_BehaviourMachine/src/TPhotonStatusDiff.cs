/*
 * Matches old and new TPhotonStatus arrays by room_name joined with create_photon_time, returning
 * records new to the later array and records whose player counts changed. GetUpAdd indexes the old
 * array by PrimaryKey, walks the new array in order, and passes each matched pair to GetUp. The
 * static lists and dictionary are shared buffers, cleared at the start of each GetUpAdd call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TPhotonStatusDiff
{
	private static List<TPhotonStatus> gUpList = new List<TPhotonStatus>();	
	private static List<TPhotonStatus> gUpCurRefList = new List<TPhotonStatus>();	
	private static List<TPhotonStatus> gAddList = new List<TPhotonStatus>();	
	private static Dictionary<string, TPhotonStatus> gPrimaryKeyDicBefore = new Dictionary<string, TPhotonStatus>();	
	
	/// <summary>
	/// Plain concatenation with no separator: room "RoomA" at time 1500 gives "RoomA1500".
	/// </summary>
	public static string PrimaryKey(this TPhotonStatus aThis)	
	{	
		return aThis.room_name + aThis.create_photon_time.ToString();	
	}	
	
	
	
	/// <summary>
	/// Only player_count and max_player_count are compared; e.g. 2 then 3 players gives 1 and true.
	/// Changes to room_type or join_point alone return false.
	/// </summary>
	public static bool GetUp(TPhotonStatus aBefore, TPhotonStatus aAfter, ref TPhotonStatus aUp)
	{
		TPhotonStatus wkData = new TPhotonStatus();
		//PhotonStatus	
		bool wkInsert = false;
		// create_photon_time is copied as is; room_name is not set on the delta.
		wkData.create_photon_time = aBefore.create_photon_time;
		wkData.player_count = aAfter.player_count - aBefore.player_count;
		if(wkInsert == false && wkData.player_count != 0){ 
			wkInsert = true; 
		}
		wkData.max_player_count = aAfter.max_player_count - aBefore.max_player_count;
		if(wkInsert == false && wkData.max_player_count != 0){ 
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
	/// aUpArr[i] pairs with aUpCurRefArr[i]; old records missing from aAfterArr are dropped
	/// silently.
	/// </summary>
	public static void GetUpAdd(TPhotonStatus[] aBeforeArr, TPhotonStatus[] aAfterArr, out TPhotonStatus[] aUpArr, out TPhotonStatus[] aAddArr, out TPhotonStatus[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();
		
		for(int i = 0; i < aBeforeArr.Length; i++){
			// Dictionary.Add throws ArgumentException on a repeated key in the old array.
			gPrimaryKeyDicBefore.Add(PrimaryKey(aBeforeArr[i]), aBeforeArr[i]);
		}
		
		for(int i = 0; i < aAfterArr.Length; i++){
			if(gPrimaryKeyDicBefore.ContainsKey(PrimaryKey(aAfterArr[i])) == false){
				gAddList.Add(aAfterArr[i]);
				continue;
			}
			TPhotonStatus wkUpData = null;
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
