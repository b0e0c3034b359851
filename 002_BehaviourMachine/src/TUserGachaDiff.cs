/*
 * Reports TUserGacha rows that are new or whose times count changed between two snapshots, keyed
 * by user_id and gacha_id. GetUpAdd builds a dictionary of earlier rows and walks the later rows
 * in order, using GetUp for matched pairs.
 */
using System.Collections.Generic;

public static class TUserGachaDiff{

	static List<TUserGacha> gUpList  = new List<TUserGacha>();
			static List<TUserGacha> gUpCurRefList = new List<TUserGacha>();
	static List<TUserGacha> gAddList = new List<TUserGacha>();

	static Dictionary<string,TUserGacha> gPrimaryKeyDicBefore = new Dictionary<string, TUserGacha>();
	public static string PrimaryKey(this TUserGacha aThis)
	{
	return aThis.user_id.ToString()+aThis.gacha_id.ToString();
	}
	public static bool GetUp( TUserGacha aBefore, TUserGacha aAfter, ref TUserGacha aUp )
	{
		TUserGacha lUp = new TUserGacha(  );
		bool lUpFlag = false;
		
		lUp.user_id = aBefore.user_id;
		lUp.gacha_id = aBefore.gacha_id;
				// times holds after minus before, e.g. 3 before and 5 after gives 2. Equal counts
				// make GetUp return false with a null record.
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
		( TUserGacha[] aBeforeArr, TUserGacha[] aAfterArr
		  , out TUserGacha[] aUpArr, out TUserGacha[] aAddArr, out TUserGacha[] aUpCurRefArr 
		  )
		{
		gUpList.Clear();
				gUpCurRefList.Clear();
		gAddList.Clear();
				
		gPrimaryKeyDicBefore.Clear();
		for (int i = 0;  i <   aBeforeArr.Length; i++) 
		{
			// A repeated earlier key makes Dictionary.Add throw, so no outputs are set.
			gPrimaryKeyDicBefore.Add( PrimaryKey( aBeforeArr[ i ] ) ,aBeforeArr[ i ] );
		}
				
		for (int i = 0;  i <  aAfterArr.Length; i++) 
		{
				
			if( !gPrimaryKeyDicBefore.ContainsKey( PrimaryKey( aAfterArr[ i ] ) ) )
			{
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUserGacha lUp = null;
				if( GetUp( gPrimaryKeyDicBefore[ PrimaryKey( aAfterArr[ i ] ) ] , aAfterArr[ i ],ref lUp ) )
				{
					gUpList.Add( lUp );
					// Kept at the same index as its difference in gUpList, so entry i here is the
					// current row behind difference i.
					gUpCurRefList.Add( aAfterArr[ i ] );
				}
			}
		}
				
				aUpArr = gUpList.ToArray();
						aUpCurRefArr = gUpCurRefList.ToArray();
		aAddArr = gAddList.ToArray();
				
	}

}
