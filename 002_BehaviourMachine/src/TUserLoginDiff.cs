/*
 * Compares earlier and later login records keyed only by user and reports which users are new and
 * whose login count changed. GetUpAdd indexes the earlier set through PrimaryKey, then routes each
 * later record to the added list or through GetUp, which keeps it only when times differs. Static
 * collections hold the working state and are cleared at the start of each GetUpAdd, so results
 * must be taken from the returned arrays.
 */
using System.Linq;
using System.Collections.Generic;

/**
 * ユーザーログインDiff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserLoginDiff
{
	/** アップリスト */
	private static List<TUserLogin> gUpList = new List<TUserLogin>();

	/** アップ対象の現在値リスト */
	private static List<TUserLogin> gUpCurRefList = new List<TUserLogin>();

	/** 追加リスト */
	private static List<TUserLogin> gAddList = new List<TUserLogin>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserLogin> gPrimaryKeyDicBefore = new Dictionary<string, TUserLogin>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserLogin aThis)
	{
		// user_id alone is the key, so each user may appear at most once in the earlier set.
		return  aThis.user_id.ToString()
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
	public static bool GetUp(TUserLogin aBefore, TUserLogin aAfter, ref TUserLogin aUp)
	{
		TUserLogin lUp = new TUserLogin();
		bool getup = false;
		lUp.user_id = aBefore.user_id;
		// times holds after minus before; 4 logins then 6 gives 2.
		lUp.times = aAfter.times - aBefore.times;
				if( !getup &&lUp.times != 0 ) {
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
public static void GetUpAdd(TUserLogin[] aBeforeArr, TUserLogin[] aAfterArr, out TUserLogin[] aUpArr, out TUserLogin[] aAddArr, out TUserLogin[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserLogin before in aBeforeArr ) {
			// A second earlier record for the same user makes Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserLogin after in aAfterArr ) {
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserLogin up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					gUpCurRefList.Add(after);
				}
			}
		}

		// The up and current-value arrays line up by index; users found only in the earlier set
		// are not reported.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
