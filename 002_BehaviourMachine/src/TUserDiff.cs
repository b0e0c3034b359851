/*
 * Sorts a later snapshot of TUser rows against an earlier one, matching rows by id. GetUpAdd
 * indexes the earlier rows by PrimaryKey, then walks the later rows. A later row with no earlier
 * match goes to the added output. A matched pair goes through GetUp, which builds a record of
 * field differences. The static lists and dictionary are reused by each GetUpAdd call and cleared
 * at its start. Rows found only in the earlier snapshot are not reported.
 */
using System.Collections.Generic;

public static class TUserDiff{

	static List<TUser> gUpList  = new List<TUser>();
			static List<TUser> gUpCurRefList = new List<TUser>();
	static List<TUser> gAddList = new List<TUser>();

	static Dictionary<string,TUser> gPrimaryKeyDicBefore = new Dictionary<string, TUser>();
	public static string PrimaryKey(this TUser aThis)
	{
	return aThis.id.ToString();
	}
	/// <summary>
	/// Returns true with aUp set to a new record when any compared field differs, else returns
	/// false with aUp null. id is copied rather than subtracted, so the record still names its row.
	/// </summary>
	public static bool GetUp( TUser aBefore, TUser aAfter, ref TUser aUp )
	{
		TUser lUp = new TUser(  );
		bool lUpFlag = false;
		
		lUp.id = aBefore.id;
				// Each field holds after minus before: exp 100 then 130 gives 30, and a drop gives
				// a negative value.
				lUp.exp = aAfter.exp - aBefore.exp;
		if( lUpFlag==false && lUp.exp != 0 ){lUpFlag=true;}
		lUp.gold = aAfter.gold - aBefore.gold;
		if( lUpFlag==false && lUp.gold != 0 ){lUpFlag=true;}
		lUp.dia = aAfter.dia - aBefore.dia;
		if( lUpFlag==false && lUp.dia != 0 ){lUpFlag=true;}
		lUp.dia_charge = aAfter.dia_charge - aBefore.dia_charge;
		if( lUpFlag==false && lUp.dia_charge != 0 ){lUpFlag=true;}
		lUp.gachap = aAfter.gachap - aBefore.gachap;
		if( lUpFlag==false && lUp.gachap != 0 ){lUpFlag=true;}
		lUp.eventp = aAfter.eventp - aBefore.eventp;
		if( lUpFlag==false && lUp.eventp != 0 ){lUpFlag=true;}
		lUp.friends_charge = aAfter.friends_charge - aBefore.friends_charge;
		if( lUpFlag==false && lUp.friends_charge != 0 ){lUpFlag=true;}
		lUp.smiths = aAfter.smiths - aBefore.smiths;
		if( lUpFlag==false && lUp.smiths != 0 ){lUpFlag=true;}
		lUp.smith_lv = aAfter.smith_lv - aBefore.smith_lv;
		if( lUpFlag==false && lUp.smith_lv != 0 ){lUpFlag=true;}
		lUp.store_lv = aAfter.store_lv - aBefore.store_lv;
		if( lUpFlag==false && lUp.store_lv != 0 ){lUpFlag=true;}
		lUp.max_lv = aAfter.max_lv - aBefore.max_lv;
		if( lUpFlag==false && lUp.max_lv != 0 ){lUpFlag=true;}
		lUp.speed = aAfter.speed - aBefore.speed;
		if( lUpFlag==false && lUp.speed != 0 ){lUpFlag=true;}
		lUp.world_id = aAfter.world_id - aBefore.world_id;
		if( lUpFlag==false && lUp.world_id != 0 ){lUpFlag=true;}
		lUp.tutorial = aAfter.tutorial - aBefore.tutorial;
		if( lUpFlag==false && lUp.tutorial != 0 ){lUpFlag=true;}
		lUp.mod_delete_flag = aAfter.mod_delete_flag - aBefore.mod_delete_flag;
		if( lUpFlag==false && lUp.mod_delete_flag != 0 ){lUpFlag=true;}
				if( lUpFlag )
		{
			aUp = lUp;
		}else{
			aUp = null;
		}
		return lUpFlag;
	}
	
	
		public static void GetUpAdd
		( TUser[] aBeforeArr, TUser[] aAfterArr
		  , out TUser[] aUpArr, out TUser[] aAddArr, out TUser[] aUpCurRefArr 
		  )
		{
		gUpList.Clear();
				gUpCurRefList.Clear();
		gAddList.Clear();
				
		gPrimaryKeyDicBefore.Clear();
		for (int i = 0;  i <   aBeforeArr.Length; i++) 
		{
			// Dictionary.Add throws if two earlier rows share an id.
			gPrimaryKeyDicBefore.Add( PrimaryKey( aBeforeArr[ i ] ) ,aBeforeArr[ i ] );
		}
				
		for (int i = 0;  i <  aAfterArr.Length; i++) 
		{
				
			if( !gPrimaryKeyDicBefore.ContainsKey( PrimaryKey( aAfterArr[ i ] ) ) )
			{
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUser lUp = null;
				if( GetUp( gPrimaryKeyDicBefore[ PrimaryKey( aAfterArr[ i ] ) ] , aAfterArr[ i ],ref lUp ) )
				{
					gUpList.Add( lUp );
					// Stored at the same index as its difference, so callers can read the current
					// and changed values together.
					gUpCurRefList.Add( aAfterArr[ i ] );
				}
			}
		}
				
				aUpArr = gUpList.ToArray();
						aUpCurRefArr = gUpCurRefList.ToArray();
		aAddArr = gAddList.ToArray();
				
	}

}
