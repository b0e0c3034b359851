/*
 * Computes added and changed TUserEquipEvaluation rows between two snapshots, keyed by user_id and
 * equip_type together. GetUpAdd builds a key dictionary from the earlier rows and sends later rows
 * with no earlier match to the added output. For each matched pair it asks GetUp for a difference
 * record, and keeps that record with its later row when anything changed.
 */
using System.Collections.Generic;

public static class TUserEquipEvaluationDiff{

	static List<TUserEquipEvaluation> gUpList  = new List<TUserEquipEvaluation>();
			static List<TUserEquipEvaluation> gUpCurRefList = new List<TUserEquipEvaluation>();
	static List<TUserEquipEvaluation> gAddList = new List<TUserEquipEvaluation>();

	static Dictionary<string,TUserEquipEvaluation> gPrimaryKeyDicBefore = new Dictionary<string, TUserEquipEvaluation>();
	public static string PrimaryKey(this TUserEquipEvaluation aThis)
	{
	// The two ids' text is joined with no separator, so user_id 12 and equip_type 3 give the key
	// "123".
	return aThis.user_id.ToString()+aThis.equip_type.ToString();
	}
	public static bool GetUp( TUserEquipEvaluation aBefore, TUserEquipEvaluation aAfter, ref TUserEquipEvaluation aUp )
	{
		TUserEquipEvaluation lUp = new TUserEquipEvaluation(  );
		bool lUpFlag = false;
		
		// Both key fields are copied from the earlier row so the record identifies its pair. The
		// eight other fields each hold after minus before, e.g. lv 4 then 6 gives 2.
		lUp.user_id = aBefore.user_id;
		lUp.equip_type = aBefore.equip_type;
				lUp.equip_id = aAfter.equip_id - aBefore.equip_id;
		if( lUpFlag==false && lUp.equip_id != 0 ){lUpFlag=true;}
		lUp.user_equip_id = aAfter.user_equip_id - aBefore.user_equip_id;
		if( lUpFlag==false && lUp.user_equip_id != 0 ){lUpFlag=true;}
		lUp.evaluation = aAfter.evaluation - aBefore.evaluation;
		if( lUpFlag==false && lUp.evaluation != 0 ){lUpFlag=true;}
		lUp.atk = aAfter.atk - aBefore.atk;
		if( lUpFlag==false && lUp.atk != 0 ){lUpFlag=true;}
		lUp.spell_atk = aAfter.spell_atk - aBefore.spell_atk;
		if( lUpFlag==false && lUp.spell_atk != 0 ){lUpFlag=true;}
		lUp.lv = aAfter.lv - aBefore.lv;
		if( lUpFlag==false && lUp.lv != 0 ){lUpFlag=true;}
		lUp.cost = aAfter.cost - aBefore.cost;
		if( lUpFlag==false && lUp.cost != 0 ){lUpFlag=true;}
		lUp.skill_eval = aAfter.skill_eval - aBefore.skill_eval;
		if( lUpFlag==false && lUp.skill_eval != 0 ){lUpFlag=true;}
				// Unchanged pairs yield null and false, so GetUpAdd leaves them out of both change
				// outputs.
				if( lUpFlag )
		{
			aUp = lUp;
		}else{
			aUp = null;
		}
		return lUpFlag;
	}
	
	
		public static void GetUpAdd
		( TUserEquipEvaluation[] aBeforeArr, TUserEquipEvaluation[] aAfterArr
		  , out TUserEquipEvaluation[] aUpArr, out TUserEquipEvaluation[] aAddArr, out TUserEquipEvaluation[] aUpCurRefArr 
		  )
		{
		gUpList.Clear();
				gUpCurRefList.Clear();
		gAddList.Clear();
				
		gPrimaryKeyDicBefore.Clear();
		for (int i = 0;  i <   aBeforeArr.Length; i++) 
		{
			// Earlier rows must have distinct keys, because a repeat makes Dictionary.Add throw.
			gPrimaryKeyDicBefore.Add( PrimaryKey( aBeforeArr[ i ] ) ,aBeforeArr[ i ] );
		}
				
		for (int i = 0;  i <  aAfterArr.Length; i++) 
		{
				
			if( !gPrimaryKeyDicBefore.ContainsKey( PrimaryKey( aAfterArr[ i ] ) ) )
			{
				gAddList.Add( aAfterArr[ i ] );
			}else{
				TUserEquipEvaluation lUp = null;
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
