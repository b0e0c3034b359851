using System.Linq;
using System.Collections.Generic;

/**
 * ユーザーノーマルアチーブメントDiff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserNormalAchievementsDiff
{
	/** アップリスト */
	private static List<TUserNormalAchievements> gUpList = new List<TUserNormalAchievements>();

	/** アップ対象の現在値リスト */
	private static List<TUserNormalAchievements> gUpCurRefList = new List<TUserNormalAchievements>();

	/** 追加リスト */
	private static List<TUserNormalAchievements> gAddList = new List<TUserNormalAchievements>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserNormalAchievements> gPrimaryKeyDicBefore = new Dictionary<string, TUserNormalAchievements>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserNormalAchievements aThis)
	{
		// Five fields are joined with a separator so that distinct records give distinct keys.
		return  aThis.user_id.ToString()
			+ "|" + aThis.term_id.ToString()
			+ "|" + aThis.monday_of_week.ToString()
			+ "|" + aThis.week.ToString()
			+ "|" + aThis.no.ToString()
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
	public static bool GetUp(TUserNormalAchievements aBefore, TUserNormalAchievements aAfter, ref TUserNormalAchievements aUp)
	{
		TUserNormalAchievements lUp = new TUserNormalAchievements();
		bool getup = false;
		lUp.user_id = aBefore.user_id;
		lUp.term_id = aBefore.term_id;
		lUp.monday_of_week = aBefore.monday_of_week;
		lUp.week = aBefore.week;
		lUp.no = aBefore.no;
		// reward_id is treated as a number and subtracted, so the up record holds the difference
		// between the two ids, not an id. Any change in it marks the record.
		lUp.reward_id = aAfter.reward_id - aBefore.reward_id;
				if( !getup &&lUp.reward_id != 0 ) {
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
	public static void GetUpAdd(TUserNormalAchievements[] aBeforeArr, TUserNormalAchievements[] aAfterArr, out TUserNormalAchievements[] aUpArr, out TUserNormalAchievements[] aAddArr, out TUserNormalAchievements[] aUpCurRefArr)
	{
		// Clearing is required because the static lists keep entries from earlier calls.
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserNormalAchievements before in aBeforeArr ) {
			// A duplicate key in the earlier set throws ArgumentException.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserNormalAchievements after in aAfterArr ) {
			// A new achievement key is reported as an addition with its full latest values.
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserNormalAchievements up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					gUpCurRefList.Add(after);
				}
			}
		}

		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
