/*
 * Compares an earlier and a later set of gacha ticket records and splits the later set into
 * records whose key is new and records whose ticket count changed. GetUpAdd indexes the earlier
 * set by the string from PrimaryKey, then for each later record either lists it as added or asks
 * GetUp for a difference record. The four static collections are shared by every call and cleared
 * at the start of each GetUpAdd, so callers read results from the returned arrays, not from the
 * fields.
 */
using System.Linq;
using System.Collections.Generic;

/**
 * ユーザーガチャチケットDiff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserGachaTicketDiff
{
	/** アップリスト */
	private static List<TUserGachaTicket> gUpList = new List<TUserGachaTicket>();

	/** アップ対象の現在値リスト */
	private static List<TUserGachaTicket> gUpCurRefList = new List<TUserGachaTicket>();

	/** 追加リスト */
	private static List<TUserGachaTicket> gAddList = new List<TUserGachaTicket>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserGachaTicket> gPrimaryKeyDicBefore = new Dictionary<string, TUserGachaTicket>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserGachaTicket aThis)
	{
		// The key is user_id followed directly by ticket_id as text, with no separator, so user 5
		// with ticket 12 gives "512".
		return  aThis.user_id.ToString()
			+ aThis.ticket_id.ToString()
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
	public static bool GetUp(TUserGachaTicket aBefore, TUserGachaTicket aAfter, ref TUserGachaTicket aUp)
	{
		TUserGachaTicket lUp = new TUserGachaTicket();
		bool getup = false;
		lUp.user_id = aBefore.user_id;
		lUp.ticket_id = aBefore.ticket_id;
		// Only num is compared: it holds after minus before, so a count going from 3 to 5 gives 2,
		// from 5 to 3 gives -2, and an unchanged count gives 0, which makes GetUp return false
		// with aUp null.
		lUp.num = aAfter.num - aBefore.num;
				if( !getup &&lUp.num != 0 ) {
					getup = true;
				}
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
	public static void GetUpAdd(TUserGachaTicket[] aBeforeArr, TUserGachaTicket[] aAfterArr, out TUserGachaTicket[] aUpArr, out TUserGachaTicket[] aAddArr, out TUserGachaTicket[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserGachaTicket before in aBeforeArr ) {
			// Dictionary.Add throws ArgumentException if two earlier records produce the same key
			// string.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserGachaTicket after in aAfterArr ) {
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserGachaTicket up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					gUpCurRefList.Add(after);
				}
			}
		}

		// Earlier records whose key is missing from the later set produce no output at all. The up
		// and current-value lists are appended together, so index i of aUpArr and index i of
		// aUpCurRefArr describe the same record.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
