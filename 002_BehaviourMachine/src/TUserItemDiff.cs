/*
 * Detects new and changed item holdings by comparing an earlier record set against a later one.
 * GetUpAdd first maps every earlier record by its PrimaryKey string, then walks the later set:
 * unknown keys go to the added list, known keys go through GetUp, which yields a difference record
 * only when the count moved. The static lists and dictionary are reused and cleared at the start
 * of every GetUpAdd.
 */
using System.Linq;
using System.Collections.Generic;

/**
 * ユーザーアイテムDiff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserItemDiff
{
	/** アップリスト */
	private static List<TUserItem> gUpList = new List<TUserItem>();

	/** アップ対象の現在値リスト */
	private static List<TUserItem> gUpCurRefList = new List<TUserItem>();

	/** 追加リスト */
	private static List<TUserItem> gAddList = new List<TUserItem>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserItem> gPrimaryKeyDicBefore = new Dictionary<string, TUserItem>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserItem aThis)
	{
		// Concatenates user_id and item_id as text without a separator.
		return  aThis.user_id.ToString()
			+ aThis.item_id.ToString()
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
	public static bool GetUp(TUserItem aBefore, TUserItem aAfter, ref TUserItem aUp)
	{
		TUserItem lUp = new TUserItem();
		bool getup = false;
		lUp.user_id = aBefore.user_id;
		lUp.item_id = aBefore.item_id;
		// num becomes after minus before; 10 then 4 gives -6, and equal counts give 0 so no record
		// is returned.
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
	public static void GetUpAdd(TUserItem[] aBeforeArr, TUserItem[] aAfterArr, out TUserItem[] aUpArr, out TUserItem[] aAddArr, out TUserItem[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserItem before in aBeforeArr ) {
			// Add throws ArgumentException when a key string repeats in the earlier set.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserItem after in aAfterArr ) {
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserItem up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					gUpCurRefList.Add(after);
				}
			}
		}

		// ToArray copies each list, so the returned arrays outlive the next call's Clear. aUpArr
		// and aUpCurRefArr share indexes, and earlier-only keys appear in neither output.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
