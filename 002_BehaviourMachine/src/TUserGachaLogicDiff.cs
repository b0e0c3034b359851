/*
 * Reports TUserGachaLogic rows that are new or whose times count changed between two snapshots,
 * keyed by user_id, gacha_id and logic_id. GetUpAdd indexes earlier rows by that key and sends
 * unmatched later rows to the added output. For matched pairs, it stores GetUp's difference
 * together with the current row.
 */
using System.Collections.Generic;

public static class TUserGachaLogicDiff{

	static List<TUserGachaLogic> gUpList  = new List<TUserGachaLogic>();
			static List<TUserGachaLogic> gUpCurRefList = new List<TUserGachaLogic>();
	static List<TUserGachaLogic> gAddList = new List<TUserGachaLogic>();

	static Dictionary<string,TUserGachaLogic> gPrimaryKeyDicBefore = new Dictionary<string, TUserGachaLogic>();
	public static string PrimaryKey(this TUserGachaLogic aThis)
	{
	// The key is the three ids' text joined in that order with a "_" separator.
	return aThis.user_id.ToString()+"_"+aThis.gacha_id.ToString()+"_"+aThis.logic_id.ToString();
	}
	public static bool GetUp( TUserGachaLogic aBefore, TUserGachaLogic aAfter, ref TUserGachaLogic aUp )
	{
		TUserGachaLogic lUp = new TUserGachaLogic(  );
		bool lUpFlag = false;
		
		// All three key fields are copied from the earlier row. Only times is compared, so every
		// difference record here carries its key and a nonzero times.
		lUp.user_id = aBefore.user_id;
		lUp.gacha_id = aBefore.gacha_id;
		lUp.logic_id = aBefore.logic_id;
				lUp.times = aAfter.times - aBefore.times;
		if( lUpFlag==false && lUp.times != 0 ){lUpFlag=true;}
				if( lUpFlag )
		{
			aUp = lUp;
		}else{
			aUp = null;
		}
		return lUpFlag;
	}
	
	
		public static void GetUpAdd
		( TUserGachaLogic[] aBeforeArr, TUserGachaLogic[] aAfterArr
		  , out TUserGachaLogic[] aUpArr, out TUserGachaLogic[] aAddArr, out TUserGachaLogic[] aUpCurRefArr 
		  )
		{
		gUpList.Clear();
				gUpCurRefList.Clear();
		gAddList.Clear();
				
		gPrimaryKeyDicBefore.Clear();
		for (int i = 0;  i <   aBeforeArr.Length; i++) 
		{
			// Dictionary.Add throws if two earlier rows build the same key.
			gPrimaryKeyDicBefore.Add( PrimaryKey( aBeforeArr[ i ] ) ,aBeforeArr[ i ] );
		}
				
		for (int i = 0;  i <  aAfterArr.Length; i++) 
		{
				
			if( !gPrimaryKeyDicBefore.ContainsKey( PrimaryKey( aAfterArr[ i ] ) ) )
			{
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUserGachaLogic lUp = null;
				if( GetUp( gPrimaryKeyDicBefore[ PrimaryKey( aAfterArr[ i ] ) ] , aAfterArr[ i ],ref lUp ) )
				{
					gUpList.Add( lUp );
					gUpCurRefList.Add( aAfterArr[ i ] );
				}
			}
		}
				
				aUpArr = gUpList.ToArray();
						aUpCurRefArr = gUpCurRefList.ToArray();
		// All outputs keep the order of aAfterArr.
		aAddArr = gAddList.ToArray();
				
	}

}
