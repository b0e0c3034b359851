/*
 * Reports TUserEventStamina rows that are new or whose stamina changed between two snapshots,
 * keyed by user_id and event_id joined as text. GetUpAdd matches later rows to earlier ones
 * through a dictionary, and GetUp builds the difference for each match.
 */
using System.Collections.Generic;

public static class TUserEventStaminaDiff{

	static List<TUserEventStamina> gUpList  = new List<TUserEventStamina>();
			static List<TUserEventStamina> gUpCurRefList = new List<TUserEventStamina>();
	static List<TUserEventStamina> gAddList = new List<TUserEventStamina>();

	static Dictionary<string,TUserEventStamina> gPrimaryKeyDicBefore = new Dictionary<string, TUserEventStamina>();
	public static string PrimaryKey(this TUserEventStamina aThis)
	{
	return aThis.user_id.ToString()+aThis.event_id.ToString();
	}
	public static bool GetUp( TUserEventStamina aBefore, TUserEventStamina aAfter, ref TUserEventStamina aUp )
	{
		TUserEventStamina lUp = new TUserEventStamina(  );
		bool lUpFlag = false;
		
		lUp.user_id = aBefore.user_id;
		lUp.event_id = aBefore.event_id;
				// stamina alone decides whether a pair changed. For example, 10 before and 4 after
				// gives -6, while a pair with equal stamina yields null and is dropped.
				lUp.stamina = aAfter.stamina - aBefore.stamina;
		if( lUpFlag==false && lUp.stamina != 0 ){lUpFlag=true;}
				if( lUpFlag )
		{
			aUp = lUp;
		}else{
			aUp = null;
		}
		return lUpFlag;
	}
	
	
		public static void GetUpAdd
		( TUserEventStamina[] aBeforeArr, TUserEventStamina[] aAfterArr
		  , out TUserEventStamina[] aUpArr, out TUserEventStamina[] aAddArr, out TUserEventStamina[] aUpCurRefArr 
		  )
		{
		gUpList.Clear();
				gUpCurRefList.Clear();
		gAddList.Clear();
				
		gPrimaryKeyDicBefore.Clear();
		for (int i = 0;  i <   aBeforeArr.Length; i++) 
		{
			// Earlier rows are expected to have distinct keys, since Dictionary.Add throws on a
			// repeat.
			gPrimaryKeyDicBefore.Add( PrimaryKey( aBeforeArr[ i ] ) ,aBeforeArr[ i ] );
		}
				
		for (int i = 0;  i <  aAfterArr.Length; i++) 
		{
				
			if( !gPrimaryKeyDicBefore.ContainsKey( PrimaryKey( aAfterArr[ i ] ) ) )
			{
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUserEventStamina lUp = null;
				if( GetUp( gPrimaryKeyDicBefore[ PrimaryKey( aAfterArr[ i ] ) ] , aAfterArr[ i ],ref lUp ) )
				{
					gUpList.Add( lUp );
					gUpCurRefList.Add( aAfterArr[ i ] );
				}
			}
		}
				
				aUpArr = gUpList.ToArray();
						aUpCurRefArr = gUpCurRefList.ToArray();
		// Rows present only in the earlier snapshot appear in no output.
		aAddArr = gAddList.ToArray();
				
	}

}
