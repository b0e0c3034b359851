/*
 * Reports TUserEventPoints rows that are new or whose points changed between two snapshots, keyed
 * by user_id and event_id. GetUpAdd indexes the earlier rows by key and checks each later row
 * against them. GetUp supplies the difference for each matched pair.
 */
using System.Collections.Generic;

public static class TUserEventPointsDiff{

	static List<TUserEventPoints> gUpList  = new List<TUserEventPoints>();
			static List<TUserEventPoints> gUpCurRefList = new List<TUserEventPoints>();
	static List<TUserEventPoints> gAddList = new List<TUserEventPoints>();

	static Dictionary<string,TUserEventPoints> gPrimaryKeyDicBefore = new Dictionary<string, TUserEventPoints>();
	public static string PrimaryKey(this TUserEventPoints aThis)
	{
	return aThis.user_id.ToString()+aThis.event_id.ToString();
	}
	public static bool GetUp( TUserEventPoints aBefore, TUserEventPoints aAfter, ref TUserEventPoints aUp )
	{
		TUserEventPoints lUp = new TUserEventPoints(  );
		bool lUpFlag = false;
		
		lUp.user_id = aBefore.user_id;
		lUp.event_id = aBefore.event_id;
				// points is the only compared field, so a pair counts as changed exactly when
				// points moved. For example, 120 before and 150 after gives a record with points
				// 30.
				lUp.points = aAfter.points - aBefore.points;
		if( lUpFlag==false && lUp.points != 0 ){lUpFlag=true;}
				if( lUpFlag )
		{
			aUp = lUp;
		}else{
			aUp = null;
		}
		return lUpFlag;
	}
	
	
		public static void GetUpAdd
		( TUserEventPoints[] aBeforeArr, TUserEventPoints[] aAfterArr
		  , out TUserEventPoints[] aUpArr, out TUserEventPoints[] aAddArr, out TUserEventPoints[] aUpCurRefArr 
		  )
		{
		gUpList.Clear();
				gUpCurRefList.Clear();
		gAddList.Clear();
				
		gPrimaryKeyDicBefore.Clear();
		for (int i = 0;  i <   aBeforeArr.Length; i++) 
		{
			// A repeated key among earlier rows makes Dictionary.Add throw.
			gPrimaryKeyDicBefore.Add( PrimaryKey( aBeforeArr[ i ] ) ,aBeforeArr[ i ] );
		}
				
		for (int i = 0;  i <  aAfterArr.Length; i++) 
		{
				
			if( !gPrimaryKeyDicBefore.ContainsKey( PrimaryKey( aAfterArr[ i ] ) ) )
			{
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUserEventPoints lUp = null;
				if( GetUp( gPrimaryKeyDicBefore[ PrimaryKey( aAfterArr[ i ] ) ] , aAfterArr[ i ],ref lUp ) )
				{
					gUpList.Add( lUp );
					gUpCurRefList.Add( aAfterArr[ i ] );
				}
			}
		}
				
				// The two change arrays line up by index: entry i of aUpCurRefArr is the current
				// row for difference i.
				aUpArr = gUpList.ToArray();
						aUpCurRefArr = gUpCurRefList.ToArray();
		aAddArr = gAddList.ToArray();
				
	}

}
