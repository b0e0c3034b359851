using System.Linq;
using System.Collections.Generic;

/**
 * ユーザーマルチバトルポイントDiff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserMultiBattlePointsDiff
{
	/** アップリスト */
	private static List<TUserMultiBattlePoints> gUpList = new List<TUserMultiBattlePoints>();

	/** アップ対象の現在値リスト */
	private static List<TUserMultiBattlePoints> gUpCurRefList = new List<TUserMultiBattlePoints>();

	/** 追加リスト */
	private static List<TUserMultiBattlePoints> gAddList = new List<TUserMultiBattlePoints>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserMultiBattlePoints> gPrimaryKeyDicBefore = new Dictionary<string, TUserMultiBattlePoints>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserMultiBattlePoints aThis)
	{
		// Three fields are joined with a separator so that distinct records give distinct keys.
		return  aThis.user_id.ToString()
			+ "_" + aThis.monday_of_week.ToString()
			+ "_" + aThis.week.ToString()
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
	public static bool GetUp(TUserMultiBattlePoints aBefore, TUserMultiBattlePoints aAfter, ref TUserMultiBattlePoints aUp)
	{
		TUserMultiBattlePoints lUp = new TUserMultiBattlePoints();
		bool getup = false;
		lUp.user_id = aBefore.user_id;
		lUp.monday_of_week = aBefore.monday_of_week;
		lUp.week = aBefore.week;
		// Only points is compared; the key fields are copied from the earlier record. Example: 100
		// before and 140 after gives 40.
		lUp.points = aAfter.points - aBefore.points;
				if( !getup &&lUp.points != 0 ) {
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
	public static void GetUpAdd(TUserMultiBattlePoints[] aBeforeArr, TUserMultiBattlePoints[] aAfterArr, out TUserMultiBattlePoints[] aUpArr, out TUserMultiBattlePoints[] aAddArr, out TUserMultiBattlePoints[] aUpCurRefArr)
	{
		// The static buffers are reset on every call, so this method is not reentrant.
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserMultiBattlePoints before in aBeforeArr ) {
			// Duplicate keys, including collisions from the joined fields, throw here.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserMultiBattlePoints after in aAfterArr ) {
			// A record for a week whose key did not exist before is reported as an addition, not
			// as a change.
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserMultiBattlePoints up = null;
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
