/*
 * Finds TUserEquipRecord rows added or changed between two snapshots, keyed by user_id and
 * equip_id. GetUpAdd indexes the earlier rows and routes unmatched later rows to the added output.
 * Matched pairs go through GetUp, and a difference record plus its later row are kept only when a
 * field changed.
 */
using System.Collections.Generic;

public static class TUserEquipRecordDiff{

	static List<TUserEquipRecord> gUpList  = new List<TUserEquipRecord>();
			static List<TUserEquipRecord> gUpCurRefList = new List<TUserEquipRecord>();
	static List<TUserEquipRecord> gAddList = new List<TUserEquipRecord>();

	static Dictionary<string,TUserEquipRecord> gPrimaryKeyDicBefore = new Dictionary<string, TUserEquipRecord>();
	public static string PrimaryKey(this TUserEquipRecord aThis)
	{
	return aThis.user_id.ToString()+aThis.equip_id.ToString();
	}
	public static bool GetUp( TUserEquipRecord aBefore, TUserEquipRecord aAfter, ref TUserEquipRecord aUp )
	{
		TUserEquipRecord lUp = new TUserEquipRecord(  );
		bool lUpFlag = false;
		
		// user_id and equip_id are key fields and are copied from the earlier row. equip_type is
		// not in the key, so it is subtracted along with addition and evolved.
		lUp.user_id = aBefore.user_id;
				lUp.equip_type = aAfter.equip_type - aBefore.equip_type;
		if( lUpFlag==false && lUp.equip_type != 0 ){lUpFlag=true;}
		lUp.equip_id = aBefore.equip_id;
		lUp.addition = aAfter.addition - aBefore.addition;
		if( lUpFlag==false && lUp.addition != 0 ){lUpFlag=true;}
		// evolved 0 before and 1 after gives 1, which marks the pair changed even if nothing else
		// moved.
		lUp.evolved = aAfter.evolved - aBefore.evolved;
		if( lUpFlag==false && lUp.evolved != 0 ){lUpFlag=true;}
				if( lUpFlag )
		{
			aUp = lUp;
		}else{
			aUp = null;
		}
		return lUpFlag;
	}
	
	
		public static void GetUpAdd
		( TUserEquipRecord[] aBeforeArr, TUserEquipRecord[] aAfterArr
		  , out TUserEquipRecord[] aUpArr, out TUserEquipRecord[] aAddArr, out TUserEquipRecord[] aUpCurRefArr 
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
				
			if( !gPrimaryKeyDicBefore.ContainsKey( PrimaryKey( aAfterArr[ i ] ) ) )
			{
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUserEquipRecord lUp = null;
				if( GetUp( gPrimaryKeyDicBefore[ PrimaryKey( aAfterArr[ i ] ) ] , aAfterArr[ i ],ref lUp ) )
				{
					gUpList.Add( lUp );
					// Kept at the same index as its difference.
					gUpCurRefList.Add( aAfterArr[ i ] );
				}
			}
		}
				
				aUpArr = gUpList.ToArray();
						aUpCurRefArr = gUpCurRefList.ToArray();
		aAddArr = gAddList.ToArray();
				
	}

}
