/*
 * Finds which invitation records are new and which changed between an earlier and a later
 * snapshot. GetUpAdd builds a key index of the earlier array with PrimaryKey, sorts each later
 * record into the added list or, through GetUp, into the changed list along with its current
 * value. All working collections are static and reset at the start of each GetUpAdd, and the
 * outputs are copied into fresh arrays so the next call does not alter them.
 */
using System.Linq;
using System.Collections.Generic;

/**
 * ユーザー招待Diff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserInvitedDiff
{
	/** アップリスト */
	private static List<TUserInvited> gUpList = new List<TUserInvited>();

	/** アップ対象の現在値リスト */
	private static List<TUserInvited> gUpCurRefList = new List<TUserInvited>();

	/** 追加リスト */
	private static List<TUserInvited> gAddList = new List<TUserInvited>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserInvited> gPrimaryKeyDicBefore = new Dictionary<string, TUserInvited>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserInvited aThis)
	{
		// user_id and campaign_id are joined as text with nothing between them.
		return  aThis.user_id.ToString()
			+ aThis.campaign_id.ToString()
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
	public static bool GetUp(TUserInvited aBefore, TUserInvited aAfter, ref TUserInvited aUp)
	{
		TUserInvited lUp = new TUserInvited();
		bool getup = false;
		lUp.user_id = aBefore.user_id;
		lUp.campaign_id = aBefore.campaign_id;
		// The difference record carries the key fields from aBefore and invited_users as after
		// minus before, so 2 then 7 gives 5.
		lUp.invited_users = aAfter.invited_users - aBefore.invited_users;
				if( !getup &&lUp.invited_users != 0 ) {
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
	public static void GetUpAdd(TUserInvited[] aBeforeArr, TUserInvited[] aAfterArr, out TUserInvited[] aUpArr, out TUserInvited[] aAddArr, out TUserInvited[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserInvited before in aBeforeArr ) {
			// Two earlier records with the same key string make Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserInvited after in aAfterArr ) {
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserInvited up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					// The later record is stored next to its difference so both output arrays stay
					// aligned by index.
					gUpCurRefList.Add(after);
				}
			}
		}

		// Keys present only in the earlier set are dropped without output.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
