/*
 * Compares two snapshots of TUserEquipSlot rows keyed by user_equip_id and no. It returns new rows
 * and, for changed ones, a difference record paired index by index with the current row. GetUpAdd
 * fills shared static buffers, clears them on each call, and copies them out with ToArray.
 */
using System.Collections.Generic;

public static class TUserEquipSlotDiff{

	static List<TUserEquipSlot> gUpList  = new List<TUserEquipSlot>();
			static List<TUserEquipSlot> gUpCurRefList = new List<TUserEquipSlot>();
	static List<TUserEquipSlot> gAddList = new List<TUserEquipSlot>();

	static Dictionary<string,TUserEquipSlot> gPrimaryKeyDicBefore = new Dictionary<string, TUserEquipSlot>();
	public static string PrimaryKey(this TUserEquipSlot aThis)
	{
	// user_equip_id and no are joined as text with no separator, e.g. 7 and 2 give "72".
	return aThis.user_equip_id.ToString()+aThis.no.ToString();
	}
	public static bool GetUp( TUserEquipSlot aBefore, TUserEquipSlot aAfter, ref TUserEquipSlot aUp )
	{
		TUserEquipSlot lUp = new TUserEquipSlot(  );
		bool lUpFlag = false;
		
		lUp.user_equip_id = aBefore.user_equip_id;
		lUp.no = aBefore.no;
				// active_flag, skill_id and lv each hold after minus before. active_flag going
				// from 0 to 1 gives 1 and marks the slot changed.
				lUp.active_flag = aAfter.active_flag - aBefore.active_flag;
		if( lUpFlag==false && lUp.active_flag != 0 ){lUpFlag=true;}
		lUp.skill_id = aAfter.skill_id - aBefore.skill_id;
		if( lUpFlag==false && lUp.skill_id != 0 ){lUpFlag=true;}
		lUp.lv = aAfter.lv - aBefore.lv;
		if( lUpFlag==false && lUp.lv != 0 ){lUpFlag=true;}
				if( lUpFlag )
		{
			aUp = lUp;
		}else{
			aUp = null;
		}
		return lUpFlag;
	}
	
	
		public static void GetUpAdd
		( TUserEquipSlot[] aBeforeArr, TUserEquipSlot[] aAfterArr
		  , out TUserEquipSlot[] aUpArr, out TUserEquipSlot[] aAddArr, out TUserEquipSlot[] aUpCurRefArr 
		  )
		{
		gUpList.Clear();
				gUpCurRefList.Clear();
		gAddList.Clear();
				
		gPrimaryKeyDicBefore.Clear();
		for (int i = 0;  i <   aBeforeArr.Length; i++) 
		{
			gPrimaryKeyDicBefore.Add( PrimaryKey( aBeforeArr[ i ] ) ,aBeforeArr[ i ] );
		}
				
		for (int i = 0;  i <  aAfterArr.Length; i++) 
		{
				
			// Slots whose key was absent earlier go to the added output unchanged.
			if( !gPrimaryKeyDicBefore.ContainsKey( PrimaryKey( aAfterArr[ i ] ) ) )
			{
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUserEquipSlot lUp = null;
				if( GetUp( gPrimaryKeyDicBefore[ PrimaryKey( aAfterArr[ i ] ) ] , aAfterArr[ i ],ref lUp ) )
				{
					gUpList.Add( lUp );
					gUpCurRefList.Add( aAfterArr[ i ] );
				}
			}
		}
				
				aUpArr = gUpList.ToArray();
						aUpCurRefArr = gUpCurRefList.ToArray();
		aAddArr = gAddList.ToArray();
				
	}

}
