/*
 * Compares earlier and later quest battle records, matched by user and battle, and reports new
 * records and records whose progress or statistics changed. GetUpAdd maps the earlier set by
 * PrimaryKey, then sends each later record to the added list or through GetUp. GetUp copies
 * user_id and battle_id and stores after minus before for the eight remaining fields, reporting a
 * change if any of them differs. Working lists and the dictionary are static and cleared at the
 * start of each GetUpAdd.
 */
using System.Linq;
using System.Collections.Generic;

/**
 * ユーザークエストバトルDiff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserQuestBattleDiff
{
	/** アップリスト */
	private static List<TUserQuestBattle> gUpList = new List<TUserQuestBattle>();

	/** アップ対象の現在値リスト */
	private static List<TUserQuestBattle> gUpCurRefList = new List<TUserQuestBattle>();

	/** 追加リスト */
	private static List<TUserQuestBattle> gAddList = new List<TUserQuestBattle>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserQuestBattle> gPrimaryKeyDicBefore = new Dictionary<string, TUserQuestBattle>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserQuestBattle aThis)
	{
		// user_id and battle_id are joined as text with no separator.
		return  aThis.user_id.ToString()
			+ aThis.battle_id.ToString()
		;
	}

	/**
	 * アップレコードの取得
	 * @param[in]	aBefore	前段のレコード
	 * @param[in]	aAfter	最新のレコード
	 * @param[out]	aUp		アップレコード
	 * @retval		true	アップレコードを取得した
	 * @retval		false	アップレコードを取得していない
	 */
	public static bool GetUp(TUserQuestBattle aBefore, TUserQuestBattle aAfter, ref TUserQuestBattle aUp)
	{
		TUserQuestBattle lUp = new TUserQuestBattle();
		bool getup = false;
		lUp.user_id = aBefore.user_id;
		// quest_id, area_id and symbol_no are differenced like the counters, so an unchanged quest
		// gives 0 rather than the quest's id.
		lUp.quest_id = aAfter.quest_id - aBefore.quest_id;
				if( !getup &&lUp.quest_id != 0 ) {
					getup = true;
				}
		lUp.area_id = aAfter.area_id - aBefore.area_id;
				if( !getup &&lUp.area_id != 0 ) {
					getup = true;
				}
		lUp.symbol_no = aAfter.symbol_no - aBefore.symbol_no;
				if( !getup &&lUp.symbol_no != 0 ) {
					getup = true;
				}
		// battle_id is part of the key and equal on both sides, so it is copied rather than
		// differenced.
		lUp.battle_id = aBefore.battle_id;
		lUp.clears = aAfter.clears - aBefore.clears;
				if( !getup &&lUp.clears != 0 ) {
					getup = true;
				}
		lUp.continues = aAfter.continues - aBefore.continues;
				if( !getup &&lUp.continues != 0 ) {
					getup = true;
				}
		lUp.rescue_calls = aAfter.rescue_calls - aBefore.rescue_calls;
				if( !getup &&lUp.rescue_calls != 0 ) {
					getup = true;
				}
		lUp.max_hits = aAfter.max_hits - aBefore.max_hits;
				if( !getup &&lUp.max_hits != 0 ) {
					getup = true;
				}
		lUp.total_damage = aAfter.total_damage - aBefore.total_damage;
				if( !getup &&lUp.total_damage != 0 ) {
					getup = true;
				}
		lUp.max_damage = aAfter.max_damage - aBefore.max_damage;
				if( !getup &&lUp.max_damage != 0 ) {
					getup = true;
				}
		// One changed field is enough: clears going from 1 to 2 with all else equal returns a
		// record with clears 1 and other differences 0.
		if( getup ) {
			aUp = lUp;
		} else {
			aUp = null;
		}
		return getup;
	}

	/**
	 * アップレコードセット、追加レコードセットの取得
	 * @param[in]	aBeforeArr	前段のレコードセット
	 * @param[in]	aAfterArr	最新のレコードセット
	 * @param[out]	aUpArr		アップレコードセット
	 * @param[out]	aAddArr		追加レコードセット
	 * @param[out]	aUpCurRefArr	アップ対象の現在値レコードセット
	 */
	public static void GetUpAdd(TUserQuestBattle[] aBeforeArr, TUserQuestBattle[] aAfterArr, out TUserQuestBattle[] aUpArr, out TUserQuestBattle[] aAddArr, out TUserQuestBattle[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserQuestBattle before in aBeforeArr ) {
			// A key string that repeats in the earlier set makes Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserQuestBattle after in aAfterArr ) {
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserQuestBattle up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					gUpCurRefList.Add(after);
				}
			}
		}

		// Earlier-only keys produce no output; aUpArr and aUpCurRefArr are aligned by index.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
