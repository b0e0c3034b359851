/*
 * Finds TUserEquip rows that are new or changed between two snapshots, matching them by id.
 * GetUpAdd loads the earlier rows into a key dictionary, then checks each later row. Unmatched
 * rows are added as they are. Matched rows are passed to GetUp, and its difference record is kept
 * only if some field changed. Both change outputs line up index by index, and all outputs follow
 * the order of aAfterArr.
 */
using System.Collections.Generic;

public static class TUserEquipDiff{

	/// <summary>
	/// Static buffers reused by each GetUpAdd call. ToArray copies them out, so a later call does
	/// not alter arrays already returned.
	/// </summary>
	static List<TUserEquip> gUpList  = new List<TUserEquip>();
			static List<TUserEquip> gUpCurRefList = new List<TUserEquip>();
	static List<TUserEquip> gAddList = new List<TUserEquip>();

	static Dictionary<string,TUserEquip> gPrimaryKeyDicBefore = new Dictionary<string, TUserEquip>();
	public static string PrimaryKey(this TUserEquip aThis)
	{
	return aThis.id.ToString();
	}
	public static bool GetUp( TUserEquip aBefore, TUserEquip aAfter, ref TUserEquip aUp )
	{
		TUserEquip lUp = new TUserEquip(  );
		bool lUpFlag = false;
		
		// Only id is carried over as is. user_id is not part of this type's key, so it is
		// subtracted like the other fields, and a changed owner counts as a change.
		lUp.id = aBefore.id;
				lUp.user_id = aAfter.user_id - aBefore.user_id;
		if( lUpFlag==false && lUp.user_id != 0 ){lUpFlag=true;}
		lUp.position_id = aAfter.position_id - aBefore.position_id;
		if( lUpFlag==false && lUp.position_id != 0 ){lUpFlag=true;}
		lUp.equip_type = aAfter.equip_type - aBefore.equip_type;
		if( lUpFlag==false && lUp.equip_type != 0 ){lUpFlag=true;}
		lUp.equip_id = aAfter.equip_id - aBefore.equip_id;
		if( lUpFlag==false && lUp.equip_id != 0 ){lUpFlag=true;}
		lUp.exp = aAfter.exp - aBefore.exp;
		if( lUpFlag==false && lUp.exp != 0 ){lUpFlag=true;}
		// Durability 50 before and 45 after gives -5, which alone sets the flag and makes GetUp
		// return true.
		lUp.durability = aAfter.durability - aBefore.durability;
		if( lUpFlag==false && lUp.durability != 0 ){lUpFlag=true;}
		lUp.powerup_count = aAfter.powerup_count - aBefore.powerup_count;
		if( lUpFlag==false && lUp.powerup_count != 0 ){lUpFlag=true;}
		lUp.powerup_hp = aAfter.powerup_hp - aBefore.powerup_hp;
		if( lUpFlag==false && lUp.powerup_hp != 0 ){lUpFlag=true;}
		lUp.powerup_atk = aAfter.powerup_atk - aBefore.powerup_atk;
		if( lUpFlag==false && lUp.powerup_atk != 0 ){lUpFlag=true;}
		lUp.powerup_def = aAfter.powerup_def - aBefore.powerup_def;
		if( lUpFlag==false && lUp.powerup_def != 0 ){lUpFlag=true;}
		lUp.powerup_spell_atk = aAfter.powerup_spell_atk - aBefore.powerup_spell_atk;
		if( lUpFlag==false && lUp.powerup_spell_atk != 0 ){lUpFlag=true;}
		lUp.powerup_spell_def = aAfter.powerup_spell_def - aBefore.powerup_spell_def;
		if( lUpFlag==false && lUp.powerup_spell_def != 0 ){lUpFlag=true;}
		lUp.powerup_avoid = aAfter.powerup_avoid - aBefore.powerup_avoid;
		if( lUpFlag==false && lUp.powerup_avoid != 0 ){lUpFlag=true;}
		lUp.powerup_critical = aAfter.powerup_critical - aBefore.powerup_critical;
		if( lUpFlag==false && lUp.powerup_critical != 0 ){lUpFlag=true;}
		lUp.powerup_durability = aAfter.powerup_durability - aBefore.powerup_durability;
		if( lUpFlag==false && lUp.powerup_durability != 0 ){lUpFlag=true;}
				if( lUpFlag )
		{
			aUp = lUp;
		}else{
			aUp = null;
		}
		return lUpFlag;
	}
	
	
		public static void GetUpAdd
		( TUserEquip[] aBeforeArr, TUserEquip[] aAfterArr
		  , out TUserEquip[] aUpArr, out TUserEquip[] aAddArr, out TUserEquip[] aUpCurRefArr 
		  )
		{
		gUpList.Clear();
				gUpCurRefList.Clear();
		gAddList.Clear();
				
		gPrimaryKeyDicBefore.Clear();
		for (int i = 0;  i <   aBeforeArr.Length; i++) 
		{
			// Two earlier rows with the same id make Dictionary.Add throw, ending the call before
			// any output is set.
			gPrimaryKeyDicBefore.Add( PrimaryKey( aBeforeArr[ i ] ) ,aBeforeArr[ i ] );
		}
				
		for (int i = 0;  i <  aAfterArr.Length; i++) 
		{
				
			if( !gPrimaryKeyDicBefore.ContainsKey( PrimaryKey( aAfterArr[ i ] ) ) )
			{
				// New rows go out as the same objects from aAfterArr, not copies.
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUserEquip lUp = null;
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
