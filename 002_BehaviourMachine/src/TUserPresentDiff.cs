/*
 * Compares earlier and later present records, matched by id, and reports presents that are new or
 * whose fields changed. GetUpAdd indexes the earlier set with PrimaryKey, sends unknown later
 * records to the added list and matched pairs to GetUp. GetUp builds one record in which id is
 * copied and each of ten other fields holds after minus before; the pair counts as changed if any
 * field differs. The static collections are cleared at the start of each GetUpAdd.
 */
using System.Linq;
using System.Collections.Generic;

/**
 * ユーザープレゼントDiff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserPresentDiff
{
	/** アップリスト */
	private static List<TUserPresent> gUpList = new List<TUserPresent>();

	/** アップ対象の現在値リスト */
	private static List<TUserPresent> gUpCurRefList = new List<TUserPresent>();

	/** 追加リスト */
	private static List<TUserPresent> gAddList = new List<TUserPresent>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserPresent> gPrimaryKeyDicBefore = new Dictionary<string, TUserPresent>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserPresent aThis)
	{
		// The key is id alone, so every earlier present must have a distinct id.
		return  aThis.id.ToString()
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
	public static bool GetUp(TUserPresent aBefore, TUserPresent aAfter, ref TUserPresent aUp)
	{
		TUserPresent lUp = new TUserPresent();
		bool getup = false;
		lUp.id = aBefore.id;
		// Unlike the other fields in this file's key scheme, user_id is not copied but
		// differenced, so an unchanged owner yields 0 here.
		lUp.user_id = aAfter.user_id - aBefore.user_id;
				if( !getup &&lUp.user_id != 0 ) {
					getup = true;
				}
		lUp.commodity_type = aAfter.commodity_type - aBefore.commodity_type;
				if( !getup &&lUp.commodity_type != 0 ) {
					getup = true;
				}
		lUp.commodity_id = aAfter.commodity_id - aBefore.commodity_id;
				if( !getup &&lUp.commodity_id != 0 ) {
					getup = true;
				}
		lUp.commodity_num = aAfter.commodity_num - aBefore.commodity_num;
				if( !getup &&lUp.commodity_num != 0 ) {
					getup = true;
				}
		lUp.sender_id = aAfter.sender_id - aBefore.sender_id;
				if( !getup &&lUp.sender_id != 0 ) {
					getup = true;
				}
		lUp.message_type = aAfter.message_type - aBefore.message_type;
				if( !getup &&lUp.message_type != 0 ) {
					getup = true;
				}
		lUp.non_delete = aAfter.non_delete - aBefore.non_delete;
				if( !getup &&lUp.non_delete != 0 ) {
					getup = true;
				}
		lUp.receive_flag = aAfter.receive_flag - aBefore.receive_flag;
				if( !getup &&lUp.receive_flag != 0 ) {
					getup = true;
				}
		lUp.battle_id = aAfter.battle_id - aBefore.battle_id;
				if( !getup &&lUp.battle_id != 0 ) {
					getup = true;
				}
		lUp.reboxed = aAfter.reboxed - aBefore.reboxed;
				if( !getup &&lUp.reboxed != 0 ) {
					getup = true;
				}
		// getup turns true at the first nonzero difference and stays true. For example, if only
		// receive_flag goes from 0 to 1, the record returned has receive_flag 1 and zeros
		// elsewhere apart from id.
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
public static void GetUpAdd(TUserPresent[] aBeforeArr, TUserPresent[] aAfterArr, out TUserPresent[] aUpArr, out TUserPresent[] aAddArr, out TUserPresent[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserPresent before in aBeforeArr ) {
			// A repeated id in the earlier set makes Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserPresent after in aAfterArr ) {
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserPresent up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					gUpCurRefList.Add(after);
				}
			}
		}

		// Presents that exist only in the earlier set are not reported. The changed and
		// current-value arrays are filled together and share indexes.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
