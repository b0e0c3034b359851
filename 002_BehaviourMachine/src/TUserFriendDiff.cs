/*
 * Reports TUserFriend rows that are new or changed between two snapshots, keyed by user_id and
 * friend_id. GetUpAdd indexes the earlier rows. Each later row then goes either to the added
 * output or, when matched, to GetUp for a difference record.
 */
using System.Collections.Generic;

public static class TUserFriendDiff{

	static List<TUserFriend> gUpList  = new List<TUserFriend>();
			static List<TUserFriend> gUpCurRefList = new List<TUserFriend>();
	static List<TUserFriend> gAddList = new List<TUserFriend>();

	static Dictionary<string,TUserFriend> gPrimaryKeyDicBefore = new Dictionary<string, TUserFriend>();
	public static string PrimaryKey(this TUserFriend aThis)
	{
	return aThis.user_id.ToString()+aThis.friend_id.ToString();
	}
	public static bool GetUp( TUserFriend aBefore, TUserFriend aAfter, ref TUserFriend aUp )
	{
		TUserFriend lUp = new TUserFriend(  );
		bool lUpFlag = false;
		
		lUp.user_id = aBefore.user_id;
		lUp.friend_id = aBefore.friend_id;
				// status and unix_timestamp are both compared. A change in either one, such as a
				// timestamp moving forward by 60, makes the pair count as changed, and the
				// difference is stored in the record.
				lUp.status = aAfter.status - aBefore.status;
		if( lUpFlag==false && lUp.status != 0 ){lUpFlag=true;}
		lUp.unix_timestamp = aAfter.unix_timestamp - aBefore.unix_timestamp;
		if( lUpFlag==false && lUp.unix_timestamp != 0 ){lUpFlag=true;}
				if( lUpFlag )
		{
			aUp = lUp;
		}else{
			aUp = null;
		}
		return lUpFlag;
	}
	
	
		public static void GetUpAdd
		( TUserFriend[] aBeforeArr, TUserFriend[] aAfterArr
		  , out TUserFriend[] aUpArr, out TUserFriend[] aAddArr, out TUserFriend[] aUpCurRefArr 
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
				// New friend rows are passed through as the same objects.
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUserFriend lUp = null;
				if( GetUp( gPrimaryKeyDicBefore[ PrimaryKey( aAfterArr[ i ] ) ] , aAfterArr[ i ],ref lUp ) )
				{
					gUpList.Add( lUp );
					gUpCurRefList.Add( aAfterArr[ i ] );
				}
			}
		}
				
				aUpArr = gUpList.ToArray();
						// The returned arrays are copies of the static lists, so they survive the
						// next call.
						aUpCurRefArr = gUpCurRefList.ToArray();
		aAddArr = gAddList.ToArray();
				
	}

}
